/*
 * Feeds simulated pad, keyboard and mouse input through the engine host and checks how the game
 * reads it: stick and D-pad thresholds, which pad button confirms or cancels on the exit dialog,
 * the switch between mouse and controller modes, Escape opening the exit dialog, and hits on a
 * circular button. Each test builds only the objects it needs through GameScene. It then steps the
 * host frame by frame, so the components' Update methods run before each assertion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Pad = InControl.InputManager;

public class ControlTests : EngineTest
{
	/// <summary>
	/// The UI manager, the input mode and the exit dialog as the UI canvas holds it: the dialog with
	/// its animator (its idle state played to the end), its checker and button parts, and its
	/// panel, which the UI manager lists.
	/// </summary>
	static GameExitUI ExitDialog()
	{
		// The UI manager's dialog list is set to an empty list before anything registers with the
		// manager.
		GameScene.Add<UIManager>(ui => GameScene.Set(ui, "dialogList", new List<GameObject>()));
		GameScene.Add<OperationManager>();
		var canvas = new GameObject("UICanvas");
		var dialog = GameScene.Add<GameExitUI>(d =>
		{
			d.gameObject.AddComponent<Animator>().Play("Idle", 0, 1f);
			d.gameObject.AddComponent<AnimationChecker>();
			var viewTop = new GameObject("ViewTop");
			viewTop.transform.SetParent(d.transform, false);
			// The view top starts inactive; a test activates it when the dialog should count as
			// open.
			viewTop.SetActive(false);
			GameScene.Set(d, "viewTop", viewTop);
			foreach (var field in new[] { "okContent", "cancelContent" }) GameScene.Set(d, field, new GameObject(field));
			foreach (var field in new[] { "okText", "cancelText" }) GameScene.Set(d, field, GameScene.Child<SwitchingText>(d, field));
		}, canvas.transform);
		SingletonMonoBehaviour<UIManager>.Instance.AddSelfToList((GameObject)GameScene.Get(dialog, "viewTop"));
		return dialog;
	}

	/// <summary>
	/// Holds the key down for exactly one frame step and releases it after that step, so only the
	/// next step sees the release.
	/// </summary>
	static void Press(KeyCode key)
	{
		Input.Press(key);
		EngineHost.Step(Frame);
		Input.Release(key);
	}

	[Fact]
	public void SticksPassBeyondTheirDeadZoneAndTheDPadCountsOnlyNearItsEnds()
	{
		var pad = Pad.ActiveDevice;
		pad.LeftStick.X = 0.6f;
		// 0.6 reads as 0 while -0.61 comes back unchanged: the dead zone edge lies between 0.6 and
		// 0.61 in magnitude, and values past it are not rescaled.
		Assert.Equal(0f, InputManager.Horizontal());
		pad.LeftStick.X = -0.61f;
		Assert.Equal(-0.61f, InputManager.Horizontal());

		pad.DPad.Y = 0.9f;
		// 0.9 reads as 0 while -0.95 snaps to -1, so the raw D-pad only counts past a point
		// between 0.9 and 0.95.
		Assert.Equal(0f, InputManager.CrossVerticalRaw());
		pad.DPad.Y = -0.95f;
		Assert.Equal(-1f, InputManager.CrossVerticalRaw());
	}

	[Fact]
	public void OkAndCancelSwapPlacesOnANintendoPad()
	{
		var dialog = ExitDialog();
		var animator = dialog.GetComponent<Animator>();
		((GameObject)GameScene.Get(dialog, "viewTop")).SetActive(true);
		EngineHost.Step(Frame);
		var pad = Pad.ActiveDevice;

		// With the default device style, Action1 sets the dialog's State to 10.
		pad.Action1.SetValue(1);
		EngineHost.Step(Frame);
		Assert.Equal(10, animator.GetInteger("State"));
		// Releasing Action1 here makes the next set a fresh press rather than a held button.
		pad.Action1.SetValue(0);

		pad.DeviceStyle = InControl.InputDeviceStyle.NintendoSwitch;
		pad.Action1.SetValue(1);
		EngineHost.Step(Frame);
		// After the style change the buttons trade roles: Action1 now gives 100 and Action2 gives
		// the 10 that Action1 gave before.
		Assert.Equal(100, animator.GetInteger("State"));
		pad.Action2.SetValue(1);
		EngineHost.Step(Frame);
		Assert.Equal(10, animator.GetInteger("State"));
	}

	[Fact]
	public void AClickOrALowerCaseLetterSwitchesToMouseAndAPadButtonToController()
	{
		var operation = GameScene.Add<OperationManager>();
		EngineHost.Step(Frame);

		Pad.ActiveDevice.Action3.SetValue(1);
		EngineHost.Step(Frame);
		Assert.Equal(Operation.Controller, operation.Operation);

		Input.inputString = "A";
		EngineHost.Step(Frame);
		// An upper-case letter leaves the mode as it was; only the lower-case one switches it to
		// mouse.
		Assert.Equal(Operation.Controller, operation.Operation);
		Input.inputString = "w";
		EngineHost.Step(Frame);
		Assert.Equal(Operation.Mouse, operation.Operation);

		Pad.ActiveDevice.LeftStick.Y = 0.7f;
		EngineHost.Step(Frame);
		Assert.Equal(Operation.Controller, operation.Operation);
		Press(KeyCode.Mouse0);
		Assert.Equal(Operation.Mouse, operation.Operation);
	}

	[Fact]
	public void EscapeOpensTheExitDialogOnlyWithNoPanelInFrontAndExitQuits()
	{
		var dialog = ExitDialog();
		// This panel sits under its own canvas and is registered with the UI manager while active,
		// so it is in front of the game.
		var shopWindow = new GameObject("ShopWindow");
		shopWindow.transform.SetParent(new GameObject("ShopCanvas").transform, false);
		var shopPanel = new GameObject("ShopPanel");
		shopPanel.transform.SetParent(shopWindow.transform, false);
		SingletonMonoBehaviour<UIManager>.Instance.AddSelfToList(shopPanel);
		GameScene.Add<GameExitManager>(m => GameScene.Set(m, "gameExitUI", dialog));
		EngineHost.Step(Frame);
		var animator = dialog.GetComponent<Animator>();

		Press(KeyCode.Escape);
		// While the shop panel is active the Escape press is ignored; once it is inactive, the
		// same press sets the dialog's Active trigger.
		Assert.False(animator.IsTriggerSet("Active"));
		shopPanel.SetActive(false);
		Press(KeyCode.Escape);
		Assert.True(animator.IsTriggerSet("Active"));

		((GameObject)GameScene.Get(dialog, "viewTop")).SetActive(true);
		// With the view top active, TapExit moves State to 10, as the confirm press did in the pad
		// test, and ExitGame then asks the application to quit.
		dialog.TapExit();
		Assert.Equal(10, animator.GetInteger("State"));
		dialog.ExitGame();
		Assert.True(Application.isQuitRequested);
	}

	[Fact]
	public void ACircleButtonAwayFromTheOriginTakesTapsInsideItsCircle()
	{
		var go = new GameObject("CircleButton", typeof(RectTransform));
		go.transform.position = new Vector3(300f, 200f, 0f);
		var button = go.AddComponent<CircleButton>();
		GameScene.Set(button, "radius", 50f);
		EngineHost.Step(Frame);

		// The button sits at (300, 200) with radius 50: (310, 190) is about 14.1 from the centre
		// and hits, while (360, 200) is exactly 50 away and misses, so the rim itself is outside.
		Assert.True(button.IsRaycastLocationValid(new Vector2(310f, 190f), null));
		Assert.False(button.IsRaycastLocationValid(new Vector2(360f, 200f), null));
	}
}

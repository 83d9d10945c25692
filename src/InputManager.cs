/*
 * Turns InControl's currently active device into static per-frame queries, so callers never touch
 * InControl directly and no state is kept between calls. Each query reads ActiveDevice again.
 * Analog values pass through one of two filters: a dead zone that keeps the analog value, or a
 * snap that yields only -1, 0 or 1. Logical menu buttons are resolved through CheckActionButton,
 * which picks a button layout per device style. AnyButton and AnyAxis combine the individual
 * queries into "was anything used" checks.
 */
using UnityEngine;
using InControl;

public static class InputManager
{
	/// <summary>
	/// Logical buttons that CheckActionButton maps to different physical controls depending on the
	/// device style.
	/// </summary>
	private enum Button
	{
		OK,
		Cancel,
		Action1,
		Action2,
		Start,
		Select,
		R3
	}

	/// <summary>
	/// Dead zone with an inclusive 0.60 limit that keeps the analog value above it, e.g. 0.5 -&gt;
	/// 0, -0.6 -&gt; 0, 0.61 -&gt; 0.61.
	/// </summary>
	private static float CheckThreshold(float value)
	{
		float retValue = value;
		if (Mathf.Abs(value) <= 0.60f)
		{
			retValue = 0;
		}
		return retValue;
	}

	/// <summary>
	/// Snaps to a digital value with a strict 0.90 cutoff, e.g. 0.9 -&gt; 0, 0.95 -&gt; 1, -0.95
	/// -&gt; -1.
	/// </summary>
	private static float CheckThresholdRaw(float value)
	{
		float retValue = 0;
		if (value > 0.90f)
		{
			retValue = 1;
		}	
		else if (value < -0.90f)
		{
			retValue = -1;
		}
		else 
		{
			retValue = 0;
		}

		return retValue;
	}

	/// <summary>
	/// The non-Raw stick and D-pad getters return the analog magnitude past the dead zone; their
	/// Raw variants return only -1, 0 or 1.
	/// </summary>
	public static float Horizontal()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThreshold(activeDeviceRef.LeftStick.X);
	}

	public static float HorizontalRaw()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThresholdRaw(activeDeviceRef.LeftStick.X);
	}

	public static float Vertical()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThreshold(activeDeviceRef.LeftStick.Y);
	}

	public static float VerticalRaw()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThresholdRaw(activeDeviceRef.LeftStick.Y);
	}

	public static float RightHorizontal()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThreshold(activeDeviceRef.RightStick.X);
	}

	public static float RightHorizontalRaw()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThresholdRaw(activeDeviceRef.RightStick.X);
	}

	public static float RightVertical()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThreshold(activeDeviceRef.RightStick.Y);
	}

	public static float RightVerticalRaw()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThresholdRaw(activeDeviceRef.RightStick.Y);
	}

	public static float CrossHorizontal()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThreshold(activeDeviceRef.DPad.X);
	}

	public static float CrossHorizontalRaw()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThresholdRaw(activeDeviceRef.DPad.X);
	}

	public static float CrossVertical()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThreshold(activeDeviceRef.DPad.Y);
	}

	public static float CrossVerticalRaw()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThresholdRaw(activeDeviceRef.DPad.Y);
	}

	/// <summary>
	/// Triggers only go through the snapping filter, so a trigger counts only when it is pressed
	/// past 0.90.
	/// </summary>
	public static float LeftTrigger()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThresholdRaw(activeDeviceRef.LeftTrigger);
	}

	public static float RightTrigger()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return CheckThresholdRaw(activeDeviceRef.RightTrigger);
	}

	/// <summary>
	/// WasPressed makes this true only on the frame the bumper goes down, not while it is held.
	/// </summary>
	public static bool L1Button()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return activeDeviceRef.LeftBumper.WasPressed;
	}

	public static bool R1Button()
	{
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;
		return activeDeviceRef.RightBumper.WasPressed;
	}

	/// <summary>
	/// Resolves a logical button on the current device and returns false for any device style that
	/// no case lists.
	/// </summary>
	private static bool CheckActionButton(Button button)
	{
		bool returnValue = false;
		InputDevice activeDeviceRef = InControl.InputManager.ActiveDevice;

		switch (activeDeviceRef.DeviceStyle)
		{
			// Generic, Xbox360 and Steam share one layout: OK and Cancel are Action1 and Action2,
			// and Start and Select come from Start and Back.
			case InputDeviceStyle.Generic:
			case InputDeviceStyle.Xbox360:
			case InputDeviceStyle.Steam:
				switch (button)
				{
					case Button.OK:
						returnValue = activeDeviceRef.Action1.WasPressed;
						break;
					case Button.Cancel:
						returnValue = activeDeviceRef.Action2.WasPressed;
						break;
					case Button.Action1:
						returnValue = activeDeviceRef.Action3.WasPressed;
						break;
					case Button.Action2:
						returnValue = activeDeviceRef.Action4.WasPressed;
						break;
					case Button.Start:
						// Start and Back are not named properties here, so they are looked up by
						// control type.
						returnValue = activeDeviceRef.GetControl(InputControlType.Start).WasPressed;
						break;
					case Button.Select:
						returnValue = activeDeviceRef.GetControl(InputControlType.Back).WasPressed;
						break;
					case Button.R3:
						returnValue = activeDeviceRef.RightStickButton.WasPressed;
						break;
				}
				break;
			// The Switch layout swaps each pair: OK reads Action2, Cancel reads Action1, Action1
			// reads Action4, Action2 reads Action3, and Plus and Minus stand in for Start and
			// Select.
			case InputDeviceStyle.NintendoSwitch:
				switch (button)
				{
					case Button.OK:
						returnValue = activeDeviceRef.Action2.WasPressed;
						break;
					case Button.Cancel:
						returnValue = activeDeviceRef.Action1.WasPressed;
						break;
					case Button.Action1:
						returnValue = activeDeviceRef.Action4.WasPressed;
						break;
					case Button.Action2:
						returnValue = activeDeviceRef.Action3.WasPressed;
						break;
					case Button.Start:
						returnValue = activeDeviceRef.GetControl(InputControlType.Plus).WasPressed;
						break;
					case Button.Select:
						returnValue = activeDeviceRef.GetControl(InputControlType.Minus).WasPressed;
						break;
					case Button.R3:
						returnValue = activeDeviceRef.RightStickButton.WasPressed;
						break;
				}
				break;
		}

		return returnValue;
	}

	public static bool OkButton()
	{
		return InputManager.CheckActionButton(InputManager.Button.OK);
	}

	public static bool CancelButton()
	{
		return InputManager.CheckActionButton(InputManager.Button.Cancel);
	}

	public static bool Action1Button()
	{
		return InputManager.CheckActionButton(InputManager.Button.Action1);
	}
	public static bool Action2Button()
	{
		return InputManager.CheckActionButton(InputManager.Button.Action2);
	}

	public static bool StartButton()
	{
		return InputManager.CheckActionButton(InputManager.Button.Start);
	}

	public static bool SelectButton() 
	{
		return InputManager.CheckActionButton(InputManager.Button.Select);
	}

	public static bool R3Button()
	{
		return InputManager.CheckActionButton(InputManager.Button.R3);
	}

	/// <summary>
	/// Covers the face buttons, Start, Select and both bumpers, but not R3, and stops at the first
	/// true because || short-circuits.
	/// </summary>
	public static bool AnyButton()
	{
		return InputManager.StartButton() || 
		InputManager.SelectButton() || 
		InputManager.OkButton()  || 
		InputManager.CancelButton() || 
		InputManager.Action1Button() || 
		InputManager.Action2Button() ||
		InputManager.L1Button() ||
		InputManager.R1Button();
	}

	/// <summary>
	/// Sticks and D-pad count past the 0.60 dead zone, while the triggers count only past 0.90.
	/// </summary>
	public static bool AnyAxis()
	{
		return InputManager.Horizontal() != 0 || 
		InputManager.Vertical() != 0 || 
		InputManager.RightHorizontal() != 0 ||
		InputManager.RightVertical() != 0 ||
		InputManager.LeftTrigger() != 0 ||
		InputManager.RightTrigger() != 0 || 
		InputManager.CrossHorizontal() != 0 || 
		InputManager.CrossVertical() != 0;
	}
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The parts of the main scene that the guest, mission, event and log jobs need, built as the scene
/// would (serialized references set; prefab-made windows left inactive with the parts their code
/// reads).
/// </summary>
static class ShopScene
{
	/// <summary>The robot's message balloon and the log window with its line template.</summary>
	public static LogManager RobotAndLog()
	{
		GameScene.Add<RobotMessageManager>(r =>
		{
			var content = new GameObject("MessageContent");
			content.transform.SetParent(r.transform, false);
			content.AddComponent<AnimationChecker>();
			GameScene.Child<SwitchingText>(content.transform);
			GameScene.Set(r, "messageContent", content);
			GameScene.Set(r, "Image", GameScene.Child<Image>(r));
		});
		return GameScene.Add<LogManager>(l =>
		{
			var window = new GameObject("LogWindow");
			window.SetActive(false);
			window.AddComponent<Animator>();
			window.AddComponent<AnimationChecker>();
			GameScene.Set(l, "logWindow", window.AddComponent<LogWindow>());
			var line = new GameObject("LogLine");
			line.SetActive(false);
			line.AddComponent<SwitchingText>();
			GameScene.Set(l, "logPrefab", line);
			GameScene.Set(l, "logParent", new GameObject("LogParent").transform);
		});
	}

	/// <summary>
	/// The patissier and the managers its Start and Update read (help, input mode, guests, robot,
	/// cooking), with the parts the scene sets on them.
	/// </summary>
	public static PatissierManager Patissier()
	{
		GameScene.Add<HelpManager>(h => GameScene.Set(h, "viewTop", new GameObject("HelpView")));
		GameScene.Add<OperationManager>();
		var guests = GameScene.Add<GuestManager>();
		GameScene.Add<Wrap_GuestManager>(w =>
		{
			GameScene.Set(w, "guestManager", guests);
			GameScene.Set(w, "requestPoint", new GameObject("RequestPoint").transform);
		});
		GameScene.Add<RobotManager>(r =>
		{
			r.gameObject.AddComponent<UnityEngine.Rendering.SortingGroup>();
			GameScene.Set(r, "targetSprite", GameScene.Child<SpriteRenderer>(r));
			GameScene.Set(r, "positionList", new List<Vector3> { Vector3.zero, Vector3.zero, Vector3.zero });
		});
		var descObject = new GameObject("CookingDescWindow");
		descObject.SetActive(false);
		var desc = descObject.AddComponent<CookingDescWindow>();
		GameScene.Set(desc, "button_Left", GameScene.Child<Button>(desc));
		GameScene.Set(desc, "button_Right", GameScene.Child<Button>(desc));
		GameScene.Add<Wrap_CookingManager>(w => GameScene.Set(w, "descWindow", desc));
		return GameScene.Add<PatissierManager>(p =>
		{
			p.gameObject.AddComponent<NavMeshAgent>();
			var rigs = new List<GameObject>();
			for (int i = 0; i < 3; i++)
			{
				var rig = new GameObject("Rig" + i);
				rig.transform.SetParent(p.transform, false);
				new GameObject("Model").transform.SetParent(rig.transform, false);
				rigs.Add(rig);
			}
			GameScene.Set(p, "rigList", rigs);
		});
	}
}

// Stand-in for the iTween tweening library, written for this project from its callers: ValueTo,
// MoveTo (x/y/z, position or a path), RotateTo, Stop and Hash. A tween is a component on its target
// that advances on frame time; onupdate is called by method name, oncomplete by method name or as
// an Action<object> delegate.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeOutCirc, easeInOutBack }

	enum Kind { Value, Move, Rotate }

	Kind kind;
	Hashtable args;
	float duration, delay, elapsed;
	EaseType ease;
	object from, to;
	Vector3[] path;
	bool local;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value, args["from"], args["to"]);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 start = local ? target.transform.localPosition : target.transform.position;
		if (args["path"] != null)
		{
			var points = args["path"] is Transform[] ts ? Array.ConvertAll(ts, t => t.position) : (Vector3[])args["path"];
			var full = new Vector3[points.Length + 1];
			full[0] = start;
			points.CopyTo(full, 1);
			Launch(target, args, Kind.Move, start, points[points.Length - 1]).path = full;
			return;
		}
		Launch(target, args, Kind.Move, start, Target(args, start, "position"));
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 start = local ? target.transform.localEulerAngles : target.transform.eulerAngles;
		Vector3 end = Target(args, start, "rotation");
		for (int i = 0; i < 3; i++)
		{
			// the shortest way round, as a rotation tween takes
			float d = Mathf.Repeat(end[i] - start[i] + 180f, 360f) - 180f;
			end[i] = start[i] + d;
		}
		Launch(target, args, Kind.Rotate, start, end);
	}

	static Vector3 Target(Hashtable args, Vector3 start, string key)
	{
		if (args[key] is Vector3 v) return v;
		if (args[key] is Transform t) return key == "position" ? t.position : t.eulerAngles;
		Vector3 end = start;
		if (args["x"] != null) end.x = Convert.ToSingle(args["x"]);
		if (args["y"] != null) end.y = Convert.ToSingle(args["y"]);
		if (args["z"] != null) end.z = Convert.ToSingle(args["z"]);
		return end;
	}

	static iTween Launch(GameObject target, Hashtable args, Kind kind, object from, object to)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.from = from;
		tween.to = to;
		tween.duration = args["time"] != null ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args["delay"] != null ? Convert.ToSingle(args["delay"]) : 0f;
		// iTween also takes the ease as a string and defaults to easeOutExpo. Here a string falls
		// back to the default, which is easeOutQuad.
		tween.ease = args["easetype"] is EaseType e ? e : EaseType.easeOutQuad;
		tween.local = args.ContainsKey("islocal") && (bool)args["islocal"];
		return tween;
	}

	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.Halt();
	}

	void Halt()
	{
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
		}
		elapsed += Time.deltaTime;
		float p = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		object value = Apply(Ease(ease, p));
		Callback("onupdate", value);
		if (p < 1f) return;
		Halt();
		Callback("oncomplete", args["oncompleteparams"]);
	}

	object Apply(float t)
	{
		switch (kind)
		{
			case Kind.Move:
				Vector3 pos = path != null ? OnPath(t) : Vector3.LerpUnclamped((Vector3)from, (Vector3)to, t);
				if (local) transform.localPosition = pos; else transform.position = pos;
				return pos;
			case Kind.Rotate:
				Vector3 rot = Vector3.LerpUnclamped((Vector3)from, (Vector3)to, t);
				if (local) transform.localEulerAngles = rot; else transform.eulerAngles = rot;
				return rot;
			default:
				return Between(from, to, t);
		}
	}

	Vector3 OnPath(float t)
	{
		// iTween bends a path through its points as a Catmull-Rom curve. Here the points are
		// joined by straight segments, each given an equal share of t whatever its length.
		float at = Mathf.Clamp01(t) * (path.Length - 1);
		int i = Mathf.Min((int)at, path.Length - 2);
		return Vector3.LerpUnclamped(path[i], path[i + 1], at - i);
	}

	static object Between(object a, object b, float t)
	{
		switch (a)
		{
			case Color ca:
				Color cb = (Color)b;
				return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
			case Vector3 va: return Vector3.LerpUnclamped(va, (Vector3)b, t);
			case Vector2 v2: return (Vector2)Vector3.LerpUnclamped(v2, (Vector2)b, t);
			default:
				float fa = Convert.ToSingle(a), fb = Convert.ToSingle(b);
				return fa + (fb - fa) * t;
		}
	}

	void Callback(string key, object value)
	{
		object callback = args[key];
		if (callback == null) return;
		if (callback is Action<object> action)
		{
			action(value);
			return;
		}
		var target = args[key + "target"] as GameObject ?? gameObject;
		target.SendMessage((string)callback, value, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInOutBack:
				const float s = 1.70158f * 1.525f;
				float u = t * 2f;
				if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
				u -= 2f;
				return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
			default: return t;
		}
	}
}

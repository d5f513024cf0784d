// Stand-in for the iTween tweening plug-in: a component on the target that moves, scales, punches,
// rotates, fades or colours it, or changes its AudioSource volume, over "time" (or at "speed") after
// "delay", with the named ease, in real time when "ignoretimescale", then sends "oncomplete" to
// "oncompletetarget" (default: the target). Hash keys are case-insensitive; numbers may be int, float or
// double. A new tween of a kind already running on the object replaces it, unless its arguments are the same.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInSine, easeOutSine, easeInBack, easeOutBack, easeOutElastic }

	class Tween
	{
		public string kind;
		public Hashtable args;
		public float delay, time, elapsed, speed;
		public bool realTime, paused;
		public Func<float, float> ease;
		public Func<(Action<float> apply, float distance)> begin;
		public Action<float> apply;
	}

	readonly List<Tween> tweens = new List<Tween>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Add(target, "move", args, () =>
	{
		Transform t = target.transform;
		bool local = args["islocal"] is bool b && b;
		Vector3 from = local ? t.localPosition : t.position, to = args["position"] is Vector3 p ? p : from;
		to = new Vector3(Num(args, "x", to.x), Num(args, "y", to.y), Num(args, "z", to.z));
		return (e => { Vector3 v = from + (to - from) * e; if (local) t.localPosition = v; else t.position = v; }, Vector3.Distance(from, to));
	});

	public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
	public static void ScaleTo(GameObject target, Hashtable args) => Add(target, "scale", args, () =>
	{
		Transform t = target.transform;
		Vector3 from = t.localScale, to = args["scale"] is Vector3 s ? s : from;
		to = new Vector3(Num(args, "x", to.x), Num(args, "y", to.y), Num(args, "z", to.z));
		// Every kind except move returns a distance of 0. So a "speed" argument sets time to 0 and
		// the tween jumps to its end in one step, while iTween works out a duration from speed for
		// these kinds too.
		return (e => t.localScale = from + (to - from) * e, 0);
	});

	// The scale swings out by amount and settles back on the object's own scale.
	public static void PunchScale(GameObject target, Vector3 amount, float time) => Add(target, "punch", Hash("amount", amount, "time", time), () =>
	{
		Transform t = target.transform;
		Vector3 from = t.localScale;
		return (e => t.localScale = from + amount * e, 0);
	}, x => x >= 1 ? 0 : (float)Math.Sin(x * 4 * Math.PI) * (1 - x));

	public static void RotateAdd(GameObject target, Hashtable args) => Add(target, "rotate", args, () =>
	{
		Vector3 amount = new Vector3(Num(args, "x", 0), Num(args, "y", 0), Num(args, "z", 0));
		float done = 0;
		return (e => { float d = e - done; done = e; target.transform.Rotate(amount.x * d, amount.y * d, amount.z * d); }, 0);
	});

	public static void ColorTo(GameObject target, Hashtable args) => Add(target, "color", args, () =>
	{
		Renderer r = target.renderer;
		string name = args["namedcolorvalue"] as string ?? "_Color";
		if (r == null) return (e => { }, 0);
		Color from = name == "_Color" ? r.material.color : r.material.GetColor(name), to = (Color)args["color"];
		return (e =>
		{
			Color c = from + (to + from * -1) * e;
			if (name == "_Color") r.material.color = c; else r.material.SetColor(name, c);
		}, 0);
	});

	public static void FadeTo(GameObject target, float alpha, float time) => Add(target, "fade", Hash("alpha", alpha, "time", time), () =>
	{
		Action<float> all = e => { };
		foreach (Renderer r in target.GetComponentsInChildren<Renderer>())
		{
			float from = r.material.color.a;
			all += e => { Color c = r.material.color; c.a = from + (alpha - from) * e; r.material.color = c; };
		}
		return (all, 0);
	});

	// The AudioSource stand-in has no pitch; every call keeps pitch at 1, so only the volume is tweened.
	public static void AudioTo(GameObject target, float volume, float pitch, float time) => Add(target, "audio", Hash("volume", volume, "pitch", pitch, "time", time), () =>
	{
		AudioSource a = target.audio;
		float from = a == null ? 0 : a.volume;
		return (e => { if (a != null) a.volume = from + (volume - from) * e; }, 0);
	});

	public static void Stop(GameObject target) { iTween c = On(target); if (c != null) c.tweens.Clear(); }
	public static void Pause(GameObject target) { iTween c = On(target); if (c != null) c.tweens.ForEach(w => w.paused = true); }
	public static void Resume(GameObject target) { iTween c = On(target); if (c != null) c.tweens.ForEach(w => w.paused = false); }

	static iTween On(GameObject target) => target == null ? null : target.GetComponent<iTween>();

	static float Num(Hashtable args, string key, float otherwise) => args[key] == null ? otherwise : Convert.ToSingle(args[key]);

	static void Add(GameObject target, string kind, Hashtable args, Func<(Action<float>, float)> begin, Func<float, float> ease = null)
	{
		if (target == null) return;
		iTween c = On(target) ?? target.AddComponent<iTween>();
		Tween old = c.tweens.Find(w => w.kind == kind);
		if (old != null)
		{
			if (Same(old.args, args)) return;
			c.tweens.Remove(old);
			if (kind == "punch") old.apply?.Invoke(0);
		}
		Tween tw = new Tween
		{
			kind = kind, args = args, begin = begin, ease = ease ?? Ease(args["easetype"]),
			delay = Num(args, "delay", 0), time = Num(args, "time", 1), speed = Num(args, "speed", 0),
			realTime = args["ignoretimescale"] is bool b && b,
		};
		c.tweens.Add(tw);
		c.Advance(tw, 0);
	}

	static bool Same(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in a) if (!b.ContainsKey(e.Key) || !Equals(e.Value, b[e.Key])) return false;
		return true;
	}

	void Update()
	{
		foreach (Tween w in tweens.ToArray())
			if (tweens.Contains(w) && !w.paused) Advance(w, w.realTime ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	void Advance(Tween w, float dt)
	{
		if (w.delay > 0 && (w.delay -= dt) > 0) return;
		if (w.apply == null)
		{
			(Action<float> apply, float distance) = w.begin();
			w.apply = apply;
			if (w.speed > 0) w.time = distance / w.speed;
		}
		else w.elapsed += dt;
		float t = w.time <= 0 ? 1 : Mathf.Clamp01(w.elapsed / w.time);
		w.apply(w.ease(t));
		if (t < 1) return;
		tweens.Remove(w);
		if (!(w.args["oncomplete"] is string message)) return;
		GameObject to = w.args.ContainsKey("oncompletetarget") ? w.args["oncompletetarget"] as GameObject : gameObject;
		// No "oncompleteparams" value is passed with the message, while iTween sends it as the
		// argument.
		if (to != null) to.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	static Func<float, float> Ease(object easeType)
	{
		// A missing or unknown easetype gives linear here. iTween defaults to easeOutExpo and
		// knows many more curves than these six.
		EaseType type = easeType is EaseType e ? e : easeType is string s && Enum.TryParse(s, true, out EaseType p) ? p : EaseType.linear;
		const float c1 = 1.70158f, c3 = c1 + 1;
		switch (type)
		{
			case EaseType.easeInSine: return t => 1 - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeOutSine: return t => (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeInBack: return t => c3 * t * t * t - c1 * t * t;
			case EaseType.easeOutBack: return t => 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
			case EaseType.easeOutElastic: return t => t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
			default: return t => t;
		}
	}
}

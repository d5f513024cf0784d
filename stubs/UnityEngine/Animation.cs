// Stand-in for the Unity engine's legacy Animation (placeholder clips with a name and a length, events sent
// when a state's time passes them, queued plays) and Mecanim Animator (a scene-given controller of states
// chosen by the int parameter "RequestedState", with float curves over normalized time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum QueueMode { CompleteOthers }

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		/// <summary>
		/// Only functionName and time are kept, so events reach their receivers with no argument,
		/// where Unity can pass the event's parameter to a method that takes one.
		/// </summary>
		public void AddEvent(AnimationEvent e) => events.Add(new AnimationEvent { functionName = e.functionName, time = e.time });
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float time, speed = 1;
		public WrapMode wrapMode;
		public bool enabled;
		internal bool queuedCopy;
	}

	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queue = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		bool autoPlayed;

		/// <summary>The scene gives the clips, as the imported model would.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			states.Add(new AnimationState { clip = clip, name = newName });
			if (this.clip == null) this.clip = clip;
		}

		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name && !s.queuedCopy);
		public IEnumerator GetEnumerator() => states.Where(s => !s.queuedCopy).ToList().GetEnumerator();
		public bool isPlaying => states.Any(s => s.enabled);
		public bool IsPlaying(string name) => states.Any(s => s.enabled && s.name == name);

		public bool Play() => clip != null && Play(states.First(s => s.clip == clip).name);
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			// As in Unity, a state already playing goes on from where it is; the others stop.
			if (!s.enabled) s.time = 0;
			foreach (AnimationState o in states) o.enabled = false;
			states.RemoveAll(o => o.queuedCopy);
			queue.Clear();
			s.enabled = true;
			return true;
		}
		/// <summary>
		/// Plays at once with no blending and fadeLength ignored, where Unity fades the named state
		/// in and the others out over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name) => Play(name);
		public void CrossFade(string name, float fadeLength) => Play(name);

		public AnimationState PlayQueued(string name) => PlayQueued(name, QueueMode.CompleteOthers);
		public AnimationState PlayQueued(string name, QueueMode mode)
		{
			AnimationState s = this[name];
			if (s == null) return null;
			if (!isPlaying) { Play(name); return s; }
			AnimationState q = new AnimationState { clip = s.clip, name = s.name, speed = s.speed, wrapMode = s.wrapMode, queuedCopy = true };
			states.Add(q);
			queue.Add(q);
			return q;
		}
		public AnimationState CrossFadeQueued(string name, float fadeLength) => PlayQueued(name);
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode mode) => PlayQueued(name, mode);
		public void Rewind() { foreach (AnimationState s in states) s.time = 0; }

		WrapMode Wrap(AnimationState s) => s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;

		internal override void Advance()
		{
			if (playAutomatically && !autoPlayed && clip != null && !isPlaying) Play();
			autoPlayed = true;
			foreach (AnimationState s in states.Where(x => x.enabled).ToList())
			{
				float before = s.time;
				s.time += Time.deltaTime * s.speed;
				float length = Math.Max(s.clip.length, 1e-4f);
				WrapMode wrap = Wrap(s);
				bool loops = wrap == WrapMode.Loop;
				foreach (AnimationEvent e in s.clip.events)
					if (Passed(before, s.time, e.time, length, loops)) gameObject.SendMessage(e.functionName);
				if (s.time < length || !s.enabled) continue;
				if (loops) s.time %= length;
				else if (wrap != WrapMode.ClampForever)
				{
					s.enabled = false;
					s.time = 0;
					if (s.queuedCopy) states.Remove(s);
				}
				if (!isPlaying && queue.Count > 0)
				{
					AnimationState next = queue[0];
					queue.RemoveAt(0);
					next.time = 0;
					next.enabled = true;
				}
			}
		}

		static bool Passed(float before, float after, float at, float length, bool loops)
		{
			if (before < at && at <= after) return true;
			return loops && after >= length && at <= after - length && (before < at + length);
		}

		internal override void CopyTo(Component copy, Func<object, object> map)
		{
			Animation a = (Animation)copy;
			a.clip = clip; a.wrapMode = wrapMode; a.enabled = enabled; a.playAutomatically = playAutomatically;
			a.states = states.Where(s => !s.queuedCopy).Select(s => new AnimationState { clip = s.clip, name = s.name, speed = s.speed, wrapMode = s.wrapMode }).ToList();
		}
	}

	/// <summary>A placeholder for an animator controller, given by the scene.</summary>
	public class RuntimeAnimatorController : Object
	{
		public class State
		{
			public string name;
			public float length = 1;
			public bool loop;
			public int requested = -1;
			public Dictionary<string, Func<float, float>> curves = new Dictionary<string, Func<float, float>>();
		}
		public List<State> states = new List<State>();
	}

	public struct AnimatorStateInfo
	{
		public int nameHash { get; internal set; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		RuntimeAnimatorController.State current;
		float time;

		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return (int)h;
			}
		}

		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

		/// <summary>
		/// layerIndex is ignored and only nameHash is filled here, where Unity's state info also
		/// gives normalized time, length and the short and full path hashes.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => current == null ? default
			: new AnimatorStateInfo { nameHash = StringToHash("Base Layer." + current.name) };

		internal override void Advance()
		{
			List<RuntimeAnimatorController.State> all = runtimeAnimatorController?.states;
			if (all == null || all.Count == 0) return;
			if (current == null) { current = all[0]; time = 0; }
			time += Time.deltaTime * speed;
			float normalized = time / Math.Max(current.length, 1e-4f);
			if (current.loop || normalized >= 1)
			{
				// The next state is picked only by RequestedState and switched to with no blend,
				// in place of the transitions, conditions and durations that Unity's controller
				// evaluates.
				RuntimeAnimatorController.State next = all.FirstOrDefault(s => s.requested == GetInteger("RequestedState"));
				if (next != null && next != current) { current = next; time = 0; normalized = 0; }
				else if (current.loop) normalized %= 1;
			}
			foreach (var curve in current.curves) SetFloat(curve.Key, curve.Value(Math.Min(normalized, 1)));
		}

		internal override void CopyTo(Component copy, Func<object, object> map)
		{
			Animator a = (Animator)copy;
			a.runtimeAnimatorController = runtimeAnimatorController; a.speed = speed; a.enabled = enabled;
		}
	}
}

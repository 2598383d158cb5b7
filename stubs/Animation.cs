// Stand-in for the Unity engine: animation clips as timed states, and curves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float time;
		public float speed = 1;
		internal bool playing;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string first;

		/// <summary>Host part: adds a clip under a name; the first one is the default clip.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { clip = clip };
			if (first == null) first = newName;
		}

		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }

		public bool isPlaying { get { return states.Values.Any(s => s.playing); } }

		public bool Play() { return first != null && Play(first); }

		/// <summary>Plays the clip, stopping the others; a clip that was not playing starts from 0.</summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states.Values) if (o != s) o.playing = false;
			if (!s.playing) s.time = 0;
			s.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; }
		}

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in states.Values.Where(s => s.playing))
			{
				s.time += deltaTime * s.speed;
				if (s.time >= s.length) { s.time = s.length; s.playing = false; }
			}
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
		public int length { get { return keys.Length; } }
		public Keyframe this[int index] { get { return keys[index]; } }

		/// <summary>Flat tangents at every key, so each segment eases in and out.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time > keys[i].time) continue;
				Keyframe a = keys[i - 1], b = keys[i];
				float s = (time - a.time) / (b.time - a.time);
				return a.value + (b.value - a.value) * s * s * (3 - 2 * s);
			}
			return keys[keys.Length - 1].value;
		}
	}
}

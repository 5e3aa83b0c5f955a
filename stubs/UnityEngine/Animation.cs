// Stands in for Unity's legacy Animation, AnimationState and AnimationClip: states hold their settings and their time runs with Time.time; no pose is sampled.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public Keyframe[] keys { get; set; }
		public int length { get { return keys.Length; } }
	}

	public class AnimationClip : Object
	{
		readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();

		public AnimationClip() { name = ""; }
		internal AnimationClip(string name) { this.name = name; }

		// Clips from missing art are blank placeholders of one second; a clip built from curves lasts until its last key.
		public float length { get; private set; } = 1f;
		public WrapMode wrapMode { get; set; }

		// Curves are held, not applied to transforms.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			string key = relativePath + "|" + type.FullName + "|" + propertyName;
			if (curve == null) curves.Remove(key); else curves[key] = curve;
			length = 0f;
			foreach (AnimationCurve c in curves.Values) foreach (Keyframe k in c.keys) length = Math.Max(length, k.time);
		}
	}

	public class AnimationState
	{
		float t, spd = 1f, stamp;
		bool on;
		readonly List<Transform> mixing = new List<Transform>();

		internal AnimationState(AnimationClip clip, string name, WrapMode wrapMode)
		{
			this.clip = clip;
			this.name = name;
			this.wrapMode = wrapMode;
			stamp = Time.time;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }

		public bool enabled { get { advance(); return on; } set { advance(); on = value; } }
		public float speed { get { return spd; } set { advance(); spd = value; } }
		public float time { get { advance(); return t; } set { advance(); t = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

		public void AddMixingTransform(Transform mix) { mixing.Add(mix); }

		// Starts the playing time at a later Time.time (queued states).
		internal void startAt(float when) { advance(); on = true; weight = 1f; t = 0f; stamp = Math.Max(stamp, when); }

		internal void stop() { advance(); on = false; t = 0f; weight = 0f; }

		internal float remaining()
		{
			WrapMode w = wrapMode == WrapMode.Default ? clip.wrapMode : wrapMode;
			if (!enabled || w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || spd <= 0f) return 0f;
			return (length - t) / spd;
		}

		// Brings time up to Time.time; a Once clip that reaches its end stops and rewinds, as in Unity.
		void advance()
		{
			float now = Time.time;
			if (now <= stamp) return;
			if (on) {
				t += (now - stamp) * spd;
				WrapMode w = wrapMode == WrapMode.Default ? clip.wrapMode : wrapMode;
				if ((w == WrapMode.Default || w == WrapMode.Once) && (spd >= 0f ? t >= length : t <= 0f)) {
					on = false;
					t = 0f;
					weight = 0f;
				}
			}
			stamp = now;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> list = new List<AnimationState>();
		readonly Dictionary<string, AnimationState> map = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		// Art is missing, so a state is made on first use of a name, with a blank clip.
		public AnimationState this[string name]
		{
			get {
				AnimationState s;
				if (name == null) return null;
				if (!map.TryGetValue(name, out s)) s = add(new AnimationClip(name), name);
				return s;
			}
		}

		AnimationState add(AnimationClip c, string name)
		{
			AnimationState s = new AnimationState(c, name, wrapMode);
			AnimationState old;
			if (map.TryGetValue(name, out old)) list.Remove(old);
			map[name] = s;
			list.Add(s);
			return s;
		}

		public void AddClip(AnimationClip clip, string newName) { add(clip, newName); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s;
			return name != null && map.TryGetValue(name, out s) ? s.clip : null;
		}

		public bool isPlaying { get { foreach (AnimationState s in list) if (s.enabled) return true; return false; } }

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return map.TryGetValue(name, out s) && s.enabled;
		}

		// Stops the other states of the layer; a state that is already playing keeps its time.
		void start(AnimationState s)
		{
			foreach (AnimationState o in list) if (o != s && o.layer == s.layer && o.enabled) o.stop();
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (GetClip(clip.name) != clip) add(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation) { start(this[animation]); return true; }

		// The fade is not animated: the state takes full weight at once and the rest of its layer stops.
		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		public void CrossFade(string animation, float fadeLength) { start(this[animation]); }

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (targetWeight > 0f) s.enabled = true;
			s.weight = targetWeight;
		}

		// Plays a copy of the state once the playing states of its layer have run out.
		public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			AnimationState src = this[animation];
			float wait = 0f;
			foreach (AnimationState o in list) if (o.layer == src.layer) wait = Math.Max(wait, o.remaining());
			AnimationState q = add(src.clip, animation + " - Queued Clone");
			q.layer = src.layer;
			q.wrapMode = src.wrapMode;
			q.blendMode = src.blendMode;
			q.speed = src.speed;
			q.startAt(Time.time + wait);
			return q;
		}

		public void Stop() { foreach (AnimationState s in list) s.stop(); }
		public void Stop(string name) { AnimationState s; if (map.TryGetValue(name, out s)) s.stop(); }
		public void Rewind() { foreach (AnimationState s in list) s.time = 0f; }
		public void Rewind(string name) { AnimationState s; if (map.TryGetValue(name, out s)) s.time = 0f; }
		public void Sample() { }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(list).GetEnumerator(); }
	}
}

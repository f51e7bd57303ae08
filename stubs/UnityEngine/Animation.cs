// stand-in of UnityEngine.Animation, AnimationClip and AnimationState: clips play for their length in game time
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState : TrackedReference
	{
		internal float fStart;
		internal bool bPlaying;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public float weight { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 1f; } }
		public bool enabled { get { return Playing(); } set { if (value) Start(Time.time); else bPlaying = false; } }
		public float time { get { return (Time.time - fStart) * speed; } set { fStart = Time.time - (speed != 0f ? value / speed : 0f); } }

		internal void Start(float fAt) { fStart = fAt; bPlaying = true; }
		internal float End() { return speed == 0f ? float.PositiveInfinity : fStart + length / System.Math.Abs(speed); }

		internal bool Playing()
		{
			if (!bPlaying) return false;
			WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
			return Time.time < End();
		}
	}

	public class Animation : Behaviour
	{
		//the states with the component they belong to (a copied component gets its own)
		sealed class StateTable { internal Animation theOwner; internal Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>(); }
		StateTable theTable;
		AnimationClip theClip;

		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		//the default clip; with playAutomatically it starts when set
		public AnimationClip clip
		{
			get { return theClip; }
			set
			{
				theClip = value;
				if (value == null) return;
				AddClip(value, value.name);
				if (playAutomatically) Play(value.name);
			}
		}

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (theTable == null || theTable.theOwner != this)
				{
					StateTable t = new StateTable { theOwner = this };
					if (theTable != null)
						foreach (AnimationState s in theTable.mStates.Values)
							t.mStates[s.name] = new AnimationState { name = s.name, clip = s.clip, speed = s.speed, layer = s.layer, wrapMode = s.wrapMode };
					theTable = t;
				}
				return theTable.mStates;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States[newName] = new AnimationState { name = newName, clip = clip, wrapMode = wrapMode };
		}

		public int GetClipCount() { return States.Count; }

		//there are no clip assets here: any clip name asked for is taken as present
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!States.TryGetValue(name, out s))
				{
					s = new AnimationState { name = name, wrapMode = wrapMode };
					States[name] = s;
				}
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values) if (s.Playing()) return true;
				return false;
			}
		}

		public bool IsPlaying(string name) { AnimationState s; return States.TryGetValue(name, out s) && s.Playing(); }

		public bool Play() { return theClip != null && Play(theClip.name); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState st = this[animation];
			foreach (AnimationState s in States.Values)
				if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.bPlaying = false;
			st.Start(Time.time);
			UnityHost.AnimationsPlayed.Add(gameObject.name + ":" + animation);
			return true;
		}

		//starts after the clips playing now end
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
		{
			AnimationState st = this[animation];
			float fAt = Time.time;
			if (queue == QueueMode.CompleteOthers)
				foreach (AnimationState s in States.Values)
					if (s != st && s.Playing()) fAt = System.Math.Max(fAt, s.End());
			st.Start(fAt);
			UnityHost.AnimationsPlayed.Add(gameObject.name + ":" + animation);
			return st;
		}

		public void Stop() { foreach (AnimationState s in States.Values) s.bPlaying = false; }
		public void Stop(string name) { AnimationState s; if (States.TryGetValue(name, out s)) s.bPlaying = false; }
	}
}

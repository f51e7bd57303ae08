// stand-in of UnityEngine.Animation, AnimationClip and AnimationState: there are no clip assets, each clip plays for a second of game time
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Clips are never loaded here: any name is taken as a clip, and each plays for one second of
	/// game time divided by its speed, whereas Unity plays the clip's real length and gives null or
	/// false for a missing clip.
	/// </summary>
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
	}

	public class AnimationState : TrackedReference
	{
		internal float fStart;
		internal bool bPlaying;

		public float speed { get; set; } = 1f;
		public int layer { get; set; }

		internal void Start(float fAt) { fStart = fAt; bPlaying = true; }
		/// <summary>
		/// For example, speed 2 started at time 3 ends at 3.5, and speed 0 never ends.
		/// </summary>
		internal float End() { return speed == 0f ? float.PositiveInfinity : fStart + 1f / System.Math.Abs(speed); }
		internal bool Playing() { return bPlaying && Time.time < End(); }
	}

	public class Animation : Behaviour
	{
		//the states with the component they belong to (a copied component gets its own)
		sealed class StateTable { internal Animation theOwner; internal Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>(); }
		StateTable theTable;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (theTable == null || theTable.theOwner != this)
				{
					StateTable t = new StateTable { theOwner = this };
					if (theTable != null)
						foreach (KeyValuePair<string, AnimationState> kv in theTable.mStates)
							t.mStates[kv.Key] = new AnimationState { speed = kv.Value.speed, layer = kv.Value.layer };
					theTable = t;
				}
				return theTable.mStates;
			}
		}

		//any clip name asked for is taken as present
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!States.TryGetValue(name, out s))
				{
					s = new AnimationState();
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

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState st = this[animation];
			foreach (AnimationState s in States.Values)
				if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.bPlaying = false;
			st.Start(Time.time);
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
			return st;
		}

		public void Stop() { foreach (AnimationState s in States.Values) s.bPlaying = false; }
	}
}

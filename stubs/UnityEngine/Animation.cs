/* Stand-in for the game engine: clip playback state over time (Animation, AnimationState, AnimationClip); no poses are
   computed. A clip plays for its length (1 s by default) unless it loops or clamps forever. */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8
	}

	public enum AnimationCullingType
	{
		BasedOnRenderers = 1
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference a, TrackedReference b) { return ReferenceEquals(a, b); }
		public static bool operator !=(TrackedReference a, TrackedReference b) { return !ReferenceEquals(a, b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip mClip;
		internal bool mPlaying;

		public string name;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;
		public float length { get { return mClip.length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> mStates = new List<AnimationState>();
		private List<string> mQueue = new List<string>();

		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;

		public bool isPlaying { get { return mStates.Exists(s => s.mPlaying); } }

		public AnimationState this[string name] { get { return mStates.Find(s => s.name == name); } }

		public int GetClipCount() { return mStates.Count; }

		public bool Play()
		{
			AnimationState state = mStates.Find(s => s.mClip == clip);
			return state != null && Play(state.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			foreach (AnimationState s in mStates)
			{
				s.mPlaying = false;
			}
			mQueue.Clear();
			state.mPlaying = true;
			state.time = 0f;
			return true;
		}

		public void CrossFade(string animation)
		{
			// Switches at once, with no blending; Unity's CrossFade fades the clips over 0.3 s by
			// default.
			Play(animation);
		}

		// Plays after the current clips end.
		public AnimationState PlayQueued(string animation)
		{
			if (!isPlaying)
			{
				Play(animation);
			}
			else
			{
				mQueue.Add(animation);
			}
			return this[animation];
		}

		public void Stop()
		{
			foreach (AnimationState s in mStates)
			{
				s.mPlaying = false;
				s.time = 0f;
			}
			mQueue.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return mStates.ToArray().GetEnumerator();
		}

		// Moves playing clips on; non-looping ones stop at their end.
		internal void advance(float deltaTime)
		{
			if (!enabled)
			{
				return;
			}
			foreach (AnimationState s in mStates)
			{
				if (!s.mPlaying)
				{
					continue;
				}
				s.time += deltaTime * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever && s.time >= s.length)
				{
					// A clip with Once or the default mode stops here with its time left at or
					// past its length; Unity resets the time of a Once clip to the start when it
					// stops.
					s.mPlaying = false;
				}
			}
			if (!isPlaying && mQueue.Count > 0)
			{
				string next = mQueue[0];
				mQueue.RemoveAt(0);
				AnimationState state = this[next];
				if (state != null)
				{
					state.mPlaying = true;
					state.time = 0f;
				}
			}
		}

		internal override Component cloneComponent()
		{
			Animation a = (Animation)base.cloneComponent();
			a.mStates = new List<AnimationState>();
			foreach (AnimationState s in mStates)
			{
				AnimationState copy = new AnimationState();
				copy.name = s.name;
				copy.mClip = s.mClip;
				copy.speed = s.speed;
				copy.wrapMode = s.wrapMode;
				a.mStates.Add(copy);
			}
			a.mQueue = new List<string>();
			return a;
		}
	}
}

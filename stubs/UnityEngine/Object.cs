/* Stand-in for the game engine: the root of engine objects (Object): names, Instantiate (a deep copy), Destroy
   (deferred to the end of the frame; afterwards the object compares equal to null). */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal static int sNextId = 1;

		internal bool mDestroyed;
		internal bool mDestroyPending;
		private string mName = "";
		internal int mId = sNextId++;

		public string name { get { return getName(); } set { setName(value); } }

		internal virtual string getName() { return mName; }
		internal virtual void setName(string value) { mName = value; }

		public static Object Instantiate(Object original)
		{
			if (original is GameObject)
			{
				return GameObject.cloneTree((GameObject)original);
			}
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = GameObject.cloneTree(c.gameObject);
				return copy.mComponents[c.gameObject.mComponents.IndexOf(c)];
			}
			Object clone = original.cloneAsset();
			clone.mDestroyed = false;
			clone.mDestroyPending = false;
			clone.mId = sNextId++;
			clone.mName = original.name + "(Clone)";
			return clone;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		// Copy of a non-scene object (material, mesh, texture...); subclasses deep-copy their data.
		internal virtual Object cloneAsset()
		{
			return (Object)MemberwiseClone();
		}

		public static void Destroy(Object obj)
		{
			if (!isNull(obj) && !obj.mDestroyPending)
			{
				obj.mDestroyPending = true;
				EngineHost.sDestroyQueue.Add(obj);
			}
		}

		// Performs the destruction (called at the end of the frame).
		internal virtual void destroyNow()
		{
			mDestroyed = true;
		}

		internal static bool isNull(Object o)
		{
			return ReferenceEquals(o, null) || o.mDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = isNull(a), bn = isNull(b);
			return (an || bn) ? (an && bn) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && mDestroyed);
		}

		public override int GetHashCode()
		{
			return mId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	// Marks serialized fields hidden from the editor; no effect here.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}

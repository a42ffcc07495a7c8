/* Stand-in for the game engine: parts attached to a GameObject (Component), ones that can be switched off (Behaviour),
   and scripts (MonoBehaviour) whose Awake/Start/Update/FixedUpdate/LateUpdate/OnGUI/OnDestroy methods the player calls. */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.mTransform; } }

		internal override string getName() { return mGameObject.name; }
		internal override void setName(string value) { mGameObject.name = value; }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }

		// Called right after the component is attached by AddComponent.
		internal virtual void onAdded()
		{
		}

		// Copy for Instantiate; subclasses deep-copy what must not be shared.
		internal virtual Component cloneComponent()
		{
			return (Component)MemberwiseClone();
		}

		// After a hierarchy copy: points references to copied objects at their copies.
		internal virtual void remap(Dictionary<Object, Object> map)
		{
		}

		internal override void destroyNow()
		{
			mGameObject.mComponents.Remove(this);
			EngineHost.unregister(this);
			base.destroyNow();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;

		internal static readonly string[] sMessages = { "Awake", "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnDestroy" };
		private static Dictionary<Type, MethodInfo[]> sMethods = new Dictionary<Type, MethodInfo[]>();

		// Calls one of the lifecycle methods (index into sMessages) if the script declares it.
		internal void send(int message)
		{
			MethodInfo[] methods;
			if (!sMethods.TryGetValue(GetType(), out methods))
			{
				methods = new MethodInfo[sMessages.Length];
				for (int i = 0; i < sMessages.Length; i++)
				{
					for (Type t = GetType(); t != typeof(MonoBehaviour) && methods[i] == null; t = t.BaseType)
					{
						methods[i] = t.GetMethod(sMessages[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					}
				}
				sMethods[GetType()] = methods;
			}
			if (methods[message] != null)
			{
				try
				{
					methods[message].Invoke(this, null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
		}

		// Fields holding objects of the copied hierarchy are pointed at the copies, as the engine does.
		internal override void remap(Dictionary<Object, Object> map)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Object value = f.GetValue(this) as Object;
					Object copy;
					if (!ReferenceEquals(value, null) && map.TryGetValue(value, out copy))
					{
						f.SetValue(this, copy);
					}
				}
			}
		}

		internal override void destroyNow()
		{
			if (mAwoken)
			{
				send(6);
			}
			base.destroyNow();
		}
	}
}

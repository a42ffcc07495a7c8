/* Stand-in for the game engine: scene objects (GameObject) holding components, a tag, a layer and an active flag;
   lookup by name among the live scene objects, deep copy for Instantiate. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mIsAsset;
		private string mTag = "Untagged";

		/// <summary>
		/// Any value is kept in this stub; Unity logs an error when a layer outside 0 to 31 is set.
		/// </summary>
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		// Assets (loaded prefabs and models) are not part of the scene: not found, not hit, their scripts do not run.
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			mIsAsset = asset;
			mTransform = new Transform();
			attach(mTransform);
			if (!asset)
			{
				EngineHost.sObjects.Add(this);
			}
		}

		public Transform transform { get { return mTransform; } }
		/// <summary>
		/// The setter accepts any string in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project.
		/// </summary>
		public string tag { get { return mTag; } set { mTag = value; } }
		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return mActiveSelf && (mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy); }
		}

		internal bool isInScene { get { return !mIsAsset && !mDestroyed; } }

		public void SetActive(bool value)
		{
			// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
			// scripts at once, and Awake on scripts not yet woken, which in this stub wake only at
			// the next EngineHost.runFrame.
			mActiveSelf = value;
		}

		public bool CompareTag(string tag)
		{
			return mTag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			c.onAdded();
			if (c is MonoBehaviour)
			{
				EngineHost.awake((MonoBehaviour)c);
			}
			return c;
		}

		private void attach(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
			EngineHost.register(c);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mDestroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		// Depth first, this object first; subtrees of inactive objects are skipped unless includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			collect(list, true, includeInactive);
			return list.ToArray();
		}

		private void collect<T>(List<T> list, bool recursive, bool includeInactive)
		{
			if (!includeInactive && !mActiveSelf)
			{
				return;
			}
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mDestroyed)
				{
					list.Add((T)(object)c);
				}
			}
			if (recursive)
			{
				foreach (Transform child in mTransform.mChildren)
				{
					child.gameObject.collect(list, true, includeInactive);
				}
			}
		}

		// Finds an active scene object by name, or by a path of names separated by '/' (a leading '/' starts at a root).
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.sObjects)
			{
				if (go.isInScene && go.name == path[path.Length - 1] && go.activeInHierarchy && matchesPath(go.mTransform, path, name.StartsWith("/")))
				{
					return go;
				}
			}
			return null;
		}

		private static bool matchesPath(Transform t, string[] path, bool rooted)
		{
			for (int i = path.Length - 1; i >= 0; i--, t = t.mParent)
			{
				if (t == null || t.name != path[i])
				{
					return false;
				}
			}
			return !rooted || t == null;
		}

		// Deep copy of a hierarchy with its components; references between copied objects are remapped to the copies.
		internal static GameObject cloneTree(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> clones = new List<Component>();
			GameObject copy = cloneNode(original, null, map, clones);
			copy.name = original.name + "(Clone)";
			foreach (Component c in clones)
			{
				c.remap(map);
			}
			foreach (Component c in clones)
			{
				if (c is MonoBehaviour)
				{
					EngineHost.awake((MonoBehaviour)c);
				}
			}
			return copy;
		}

		private static GameObject cloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> clones)
		{
			GameObject go = new GameObject(src.name);
			map[src] = go;
			map[src.mTransform] = go.mTransform;
			go.mTag = src.mTag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go.mActiveSelf = src.mActiveSelf;
			Transform t = go.mTransform;
			t.mLocalPosition = src.mTransform.mLocalPosition;
			t.mLocalRotation = src.mTransform.mLocalRotation;
			t.mLocalScale = src.mTransform.mLocalScale;
			if (parent != null)
			{
				t.mParent = parent;
				parent.mChildren.Add(t);
			}
			foreach (Component c in src.mComponents)
			{
				if (c is Transform || c.mDestroyed)
				{
					continue;
				}
				Component clone = c.cloneComponent();
				clone.mDestroyed = false;
				clone.mDestroyPending = false;
				clone.mId = sNextId++;
				go.attach(clone);
				map[c] = clone;
				clones.Add(clone);
			}
			foreach (Transform child in src.mTransform.mChildren)
			{
				cloneNode(child.gameObject, t, map, clones);
			}
			return go;
		}

		internal override void destroyNow()
		{
			mDestroyPending = true;
			foreach (Transform child in mTransform.mChildren.ToArray())
			{
				child.gameObject.destroyNow();
			}
			foreach (Component c in mComponents.ToArray())
			{
				if (!c.mDestroyed)
				{
					c.destroyNow();
				}
			}
			if (mTransform.mParent != null)
			{
				mTransform.mParent.mChildren.Remove(mTransform);
				mTransform.mParent = null;
			}
			base.destroyNow();
		}
	}
}

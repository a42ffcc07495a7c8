/*
 * Lazy global instance of T, created on first use and forgotten by destroyInstance, so that each
 * game starts with fresh managers. Instantiate and Destroy reach the engine's for the managers.
 */
namespace Planetbase
{
	public class Singleton<T> where T : new()
	{
		private static T mInstance;

		public static T getInstance()
		{
			if (mInstance == null)
			{
				mInstance = new T();
			}
			return mInstance;
		}

		public static void destroyInstance()
		{
			if (mInstance != null)
			{
				(mInstance as Singleton<T>)?.destroy();
				mInstance = default(T);
			}
		}

		public virtual void destroy()
		{
		}

		protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
		{
			return UnityEngine.Object.Instantiate(original);
		}

		protected static void Destroy(UnityEngine.Object obj)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}
}

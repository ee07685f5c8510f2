using UnityEngine;

namespace Utils
{
	/// <summary>
	/// The one instance of T for the whole game, kept across scene loads; made on a new object on first use
	/// when the scene has none. Other copies are destroyed as they wake.
	/// </summary>
	public class wqGlobalSingletonBehaviour<T> : MonoBehaviour where T : wqGlobalSingletonBehaviour<T>
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (!instance)
					instance = FindObjectOfType<T>();
				if (!instance)
					new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}

		public static T I { get { return Instance; } }

		protected virtual void Awake()
		{
			// A later copy goes with its whole object, and the first one woken keeps the slot.
			if (instance && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = (T)this;
			DontDestroyOnLoad(gameObject);
		}
	}
}

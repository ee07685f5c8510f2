using UnityEngine;

namespace Utils
{
	/// <summary>
	/// The one instance of T for the whole game; made on a new object on first use when the scene has none.
	/// </summary>
	public class wqGlobalSingletonBehaviour<T> : MonoBehaviour where T : wqGlobalSingletonBehaviour<T>
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (!instance)
					new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}

		public static T I { get { return Instance; } }

		protected virtual void Awake()
		{
			if (!instance)
				instance = (T)this;
		}
	}
}

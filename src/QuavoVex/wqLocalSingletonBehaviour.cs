using UnityEngine;

namespace QuavoVex
{
	/// <summary>
	/// The one instance of T in the scene: set when it wakes, cleared when it is destroyed.
	/// </summary>
	public class wqLocalSingletonBehaviour<T> : MonoBehaviour where T : wqLocalSingletonBehaviour<T>
	{
		public static T Instance { get; private set; }
		public static T I { get { return Instance; } }
		public static bool Inited { get { return Instance; } }

		protected void Awake()
		{
			Instance = (T)this;
		}

		protected void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}
	}
}

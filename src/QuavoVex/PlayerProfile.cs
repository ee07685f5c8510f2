using UnityEngine;
using Utils;

namespace QuavoVex
{
	public class PlayerProfile : wqGlobalSingletonBehaviour<PlayerProfile>
	{
		/// <summary>
		/// Writes the saved progress out, for the next start to read.
		/// </summary>
		public void Save()
		{
			PlayerPrefs.Save();
		}
	}
}

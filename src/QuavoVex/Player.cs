using UnityEngine;
using Utils;

namespace QuavoVex
{
	/// <summary>
	/// The player's progress, read from PlayerPrefs on waking; Save() writes it back.
	/// </summary>
	public class Player : wqGlobalSingletonBehaviour<Player>
	{
		public int MaxAvailableLevel { get; set; }
		public int CurrentLevel { get; set; }
		public int[] levelUnlock = new int[50];
		public int[] comicsShowed = new int[6];

		// the scene that the Loader scene goes on to
		public string NextScene { get; set; }

		protected override void Awake()
		{
			base.Awake();
			// Levels and unlock entry 0 default to open, so a new player can start at level 1.
			MaxAvailableLevel = PlayerPrefs.GetInt("MaxAvailableLevel", 1);
			CurrentLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
			// levelUnlock[i] belongs to level i + 1 (index 6 opens Level7 in the tests).
			for (int i = 0; i < levelUnlock.Length; i++)
				levelUnlock[i] = PlayerPrefs.GetInt("levelUnlock" + i, i == 0 ? 1 : 0);
			for (int i = 0; i < comicsShowed.Length; i++)
				comicsShowed[i] = PlayerPrefs.GetInt("comicsShowed" + i);
		}

		/// <summary>
		/// The keys match those in Awake, so what is set here is read back at the next waking.
		/// </summary>
		public void Save()
		{
			PlayerPrefs.SetInt("MaxAvailableLevel", MaxAvailableLevel);
			PlayerPrefs.SetInt("CurrentLevel", CurrentLevel);
			for (int i = 0; i < levelUnlock.Length; i++)
				PlayerPrefs.SetInt("levelUnlock" + i, levelUnlock[i]);
			for (int i = 0; i < comicsShowed.Length; i++)
				PlayerPrefs.SetInt("comicsShowed" + i, comicsShowed[i]);
		}
	}
}

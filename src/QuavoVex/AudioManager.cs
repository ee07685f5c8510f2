using UnityEngine;
using Utils;

namespace QuavoVex
{
	/// <summary>
	/// The game's music, on the object that carries its AudioSource.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class AudioManager : wqGlobalSingletonBehaviour<AudioManager>
	{
		[SerializeField]
		private AudioClip[] extrasClips;

		public void SetCurAudioExtras(int id)
		{
			GetComponent<AudioSource>().clip = extrasClips[id];
		}

		public void PlayExtrasMusicByID(int id)
		{
			SetCurAudioExtras(id);
			GetComponent<AudioSource>().Play();
		}
	}
}

/*
 * Keeps the music box list so that at most one entry shows as playing. Play first runs Stop, which
 * resets every entry's buttons, then marks the chosen entry and asks the audio manager for that
 * track.
 */
using UnityEngine;
using QuavoVex;
using Utils;

public class MusicBoxManager : MonoBehaviour
{
    [SerializeField]
    private Transform[] playList;

    [SerializeField]
	private AudioClip[] audioSources;
	[SerializeField]
	private AudioManager manager;

	void Awake ()
	{
		// Replaces any serialized manager reference with the shared instance.
		manager = AudioManager.Instance;
	}
	public void Play(int id)
	{
        Stop();
        playList[id].GetComponent<MusicBoxItemScript>().isPlay = true;
        playList[id].GetComponent<MusicBoxItemScript>().SwitchState();
        manager.PlayExtrasMusicByID(id);
    }
	
	public void Stop()
    {
        foreach (var item in playList)
        {
            item.GetComponent<MusicBoxItemScript>().isPlay = false;
            item.GetComponent<MusicBoxItemScript>().SwitchState();
        }

        manager.SetCurAudioExtras(2);
		AudioManager.Instance.GetComponent<AudioSource>().Stop(); 
	}
}

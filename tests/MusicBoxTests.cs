/*
 * Drives the music box track items through their click handlers and checks which buttons show and
 * what the shared audio source holds afterwards.
 */
using UnityEngine;
using Xunit;

public class MusicBoxTests : SceneTest
{
	AudioSource source;

	/// <summary>
	/// xUnit builds a new instance per test, so each test gets a fresh source lookup and a freshly
	/// loaded music box scene.
	/// </summary>
	public MusicBoxTests()
	{
		source = Scenes.Audio().GetComponent<AudioSource>();
		Scenes.MusicBox();
	}

	/// <summary>
	/// Each track reads as Pause when its pause button is on, else Play, so playing track 0 gives
	/// PausePlayPlay.
	/// </summary>
	static string Buttons() => (On("Track0Pause") ? "Pause" : "Play") + (On("Track1Pause") ? "Pause" : "Play") + (On("Track2Pause") ? "Pause" : "Play");
	static void Click(int track, bool play)
	{
		var item = Scenes.Get<MusicBoxItemScript>("Track" + track);
		if (play) item.OnPlayButton_Clicked(); else item.OnPauseButton_Clicked();
	}

	[Fact]
	public void PlayingATrackShowsItsPauseButtonAndPlaysItsClip()
	{
		Click(0, true);
		Assert.Equal("PausePlayPlay", Buttons());
		Assert.Equal("extras_0", source.clip.name);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void PlayingAnotherTrackSwitchesToIt()
	{
		Click(0, true);
		Click(1, true);
		Assert.Equal("PlayPausePlay", Buttons());
		Assert.Equal("extras_1", source.clip.name);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void PausingStopsTheMusicOnExtrasClipTwo()
	{
		Click(0, true);
		Click(0, false);
		Assert.Equal("PlayPlayPlay", Buttons());
		Assert.Equal("extras_2", source.clip.name);
		Assert.False(source.isPlaying);
	}
}

/*
 * Checks the unlock-levels panel on the meta map. A watched video turns the next level normal and
 * keeps it across a restart. Closing plays the hide animation before the panel turns off. Store
 * and video availability swap labels for spinners and enable or disable their buttons.
 */
using QuavoVex;
using UnityEngine;
using Xunit;
using static QuavoVex.tk2dSpriteButton.eButtonState;

public class UnlockLevelsPanelTests : SceneTest
{
	MetaMapManager map;
	UnlockLevelsPanel panel;

	public UnlockLevelsPanelTests()
	{
		map = Map();
		map.windowManager.ShowWnd("UnlockLevelsPanel", true, false);
		panel = Scenes.Get<UnlockLevelsPanel>("UnlockLevelsPanel");
	}

	/// <summary>
	/// Needs the object on and its animator playing at that frame: the buy spinner is expected at
	/// frame 3, the play spinner at 5.
	/// </summary>
	static bool Spinning(string name, int frame) => On(name) && Scenes.Get<tk2dSpriteAnimator>(name).Playing && Scenes.Get<tk2dSpriteAnimator>(name).CurrentFrame == frame;

	[Fact]
	public void WatchingAVideoUnlocksTheNextLevelAndSavesIt()
	{
		AudioManager audio = Scenes.Audio();
		var showVideo = new UnityEngine.Events.UnityEvent();
		// The audio object must be inactive when the show-video event fires, and active again
		// after OnVideoWatched.
		showVideo.AddListener(() => Assert.False(audio.gameObject.activeSelf));
		Scenes.Wire(panel, "m_OnShowVideoButtonClick", showVideo);
		// With MaxAvailableLevel 4, Level4 starts disabled; the watched video sets slot
		// levelUnlock[3] to 1 and CurrentLevel to 4.
		Player.I.MaxAvailableLevel = 4;
		map.UpdateButtons();
		Assert.Equal(kDisabled, State("Level4"));
		panel.OnButtonVideo_Clicked();
		Assert.True(On("UnlockLevelsPanel"));

		panel.OnVideoWatched();
		Assert.True(audio.gameObject.activeSelf);
		// Twenty frames let the panel finish hiding, after which the selection effect sits on
		// Level4.
		EngineLoop.RunFrames(20);
		Assert.False(On("UnlockLevelsPanel"));
		Assert.Equal(kNormal, State("Level4"));
		Assert.Equal("Level4", map.selectEffect.transform.parent.name);
		// Values read after Restart must have been saved to survive it.
		EngineLoop.Restart();
		Assert.Equal(1, Player.I.levelUnlock[3]);
		Assert.Equal(4, Player.I.CurrentLevel);
	}

	[Fact]
	public void NoLevelPastFortyNineIsUnlocked()
	{
		// At 50, slot levelUnlock[49] stays 0 while CurrentLevel still becomes 50.
		Player.I.MaxAvailableLevel = 50;
		panel.OnVideoWatched();
		Assert.Equal(0, Player.I.levelUnlock[49]);
		Assert.Equal(50, Player.I.CurrentLevel);
	}

	[Fact]
	public void ClosingHidesThePanelThroughOnStartHide()
	{
		panel.OnButtonClose_Clicked();
		Assert.True(On("UnlockLevelsPanel") && Scenes.Get<Animation>("UnlockLevelsPanel").IsPlaying("window_hide"));
		// Reshowing during window_hide keeps the panel on after the frames run out.
		map.windowManager.ShowWnd("UnlockLevelsPanel", true);
		EngineLoop.RunFrames(20);
		Assert.True(On("UnlockLevelsPanel"));
		panel.OnButtonClose_Clicked();
		EngineLoop.RunFrames(20);
		Assert.False(On("UnlockLevelsPanel"));
		Assert.True(On("SelectEffect"));
		EngineLoop.Restart();
		Assert.True(PlayerPrefs.HasKey("CurrentLevel"));
	}

	[Fact]
	public void ProductDataShowsTheBuyLabelOrTheSpinner()
	{
		panel.OnProductsDataResult(false);
		Assert.True(!On("UnlockBuyLabel") && Spinning("UnlockBuySpinner", 3));
		Assert.Equal(kDisabled, State("UnlockBuyButton"));
		panel.OnProductsDataResult(true);
		Assert.True(On("UnlockBuyLabel") && !On("UnlockBuySpinner"));
		Assert.Equal(kNormal, State("UnlockBuyButton"));
	}

	[Fact]
	public void VideoAvailabilityShowsThePlayIconOrTheSpinner()
	{
		panel.ChangeVideoButtonState(false);
		Assert.True(!On("UnlockPlayIcon") && Spinning("UnlockPlaySpinner", 5));
		Assert.Equal(kDisabled, State("UnlockPlayButton"));
		panel.ChangeVideoButtonState(true);
		Assert.True(On("UnlockPlayIcon") && !On("UnlockPlaySpinner"));
		Assert.Equal(kNormal, State("UnlockPlayButton"));
		// With m_PlayIcon cleared, a false state leaves the play button normal.
		panel.m_PlayIcon = null;
		panel.ChangeVideoButtonState(false);
		Assert.Equal(kNormal, State("UnlockPlayButton"));
	}

	[Fact]
	public void TheBuyButtonFollowsTheStoreOnceThePanelHasHidden()
	{
		// While the panel is shown, ActivateButton(false) leaves the buy button normal; only after
		// Close is clicked does it bring up the spinner and disable the button.
		map.ActivateButton(false);
		Assert.Equal(kNormal, State("UnlockBuyButton"));
		panel.OnButtonClose_Clicked();
		map.ActivateButton(false);
		Assert.True(!On("UnlockBuyLabel") && Spinning("UnlockBuySpinner", 3));
		Assert.Equal(kDisabled, State("UnlockBuyButton"));
		map.ActivateButton(true);
		Assert.True(On("UnlockBuyLabel") && !On("UnlockBuySpinner"));
		Assert.Equal(kNormal, State("UnlockBuyButton"));
	}
}

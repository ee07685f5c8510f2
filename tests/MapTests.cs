/*
 * Drives the map screen with xUnit: its opening, the rate-us rule, its panels, leaving for the
 * Loader scene, the waking order of a global singleton, the level-button refresh, the store state
 * and restore. SceneTest, the shared base, restarts the engine and empties PlayerPrefs before each
 * test, then builds the map the way the example program does. Its video hook answers at once.
 * Tests run one at a time because they all share the engine's static objects, prefs and clock.
 */
using System.Linq;
using QuavoVex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static QuavoVex.tk2dSpriteButton.eButtonState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game anew, from empty prefs, and builds its scene as the example does.
public abstract class SceneTest
{
	protected SceneTest()
	{
		// Restart comes first because it drops the cached prefs, so the next read loads the file
		// again. DeleteAll then clears whatever was read, leaving the test with empty prefs.
		EngineLoop.Restart();
		PlayerPrefs.DeleteAll();
	}

	protected static bool On(string name) => Scenes.Objects[name].activeSelf;
	protected static tk2dSpriteButton.eButtonState State(string name) => Scenes.Get<tk2dSpriteButton>(name).ButtonState;
	protected static float Alpha(string name) => Scenes.Get<tk2dSprite>(name).alpha;
	protected static MetaMapManager Map() => Scenes.Map(panel => panel.OnVideoWatched());
}

public class MapTests : SceneTest
{
	[Fact]
	public void OpeningTheMapHidesTheStoreButtonsAndFadesTheShadowOut()
	{
		// Trophies are switched off before the map is built, so the map builds its TrophyButton
		// hidden.
		ProjectSettings.I.isTrophiesEnabled = false;
		MetaMapManager map = Map();
		Assert.False(On("BuyButton") || On("RestoreButton") || On("TrophyButton") || On("RateUsPanel"));
		Assert.Equal(kDisabled, State("RestoreButton"));
		Assert.Equal(map.m_DisabledColor, map.m_BuyButtonLabel.color);
		Assert.Equal(0, PlayerPrefs.GetInt("GameRated", -1));
		// One frame is enough to start bottom_panel_show, which counts as playing for 0.3 s.
		EngineLoop.RunFrames(1);
		Assert.True(Scenes.Get<Animation>("BottomPanel").IsPlaying("bottom_panel_show"));
		Assert.Equal(1f, Alpha("Shadow"));
		EngineLoop.RunFrames(60);
		Assert.False(On("Shadow"));
	}

	[Theory]
	[InlineData(8, 0, true)]
	[InlineData(48, 0, true)]
	[InlineData(9, 0, false)]
	[InlineData(53, 0, false)]
	[InlineData(13, 1, false)]
	public void RateUsOpensOnLaterStartsAtEveryFifthLevelUntilRated(int level, int rated, bool opens)
	{
		PlayerPrefs.SetInt("GameRated", rated);
		Player.I.MaxAvailableLevel = level;
		Map();
		Assert.Equal(opens, On("RateUsPanel"));
		Assert.True(On("TrophyButton"));
	}

	[Fact]
	public void OpeningPanelsShowsTheirWindows()
	{
		MetaMapManager map = Map();
		map.OpenAchievementsPanel();
		Assert.True(On("AchievementsPanel") && !On("SettingsPanel"));
		map.OpenSettingsPanel();
		Assert.True(On("SettingsPanel"));
	}

	[Theory]
	[InlineData(false, 0, 50, "MainMenu")]
	[InlineData(true, 0, 50, "Comics06")]
	[InlineData(true, 1, 50, "Game_temp")]
	[InlineData(true, 0, 49, "Game_temp")]
	public void LeavingHidesWindowsFadesInAndLoadsTheLoader(bool toGame, int comicShown, int level, string next)
	{
		MetaMapManager map = Map();
		map.OpenSettingsPanel();
		Player.I.comicsShowed[5] = comicShown;
		Player.I.CurrentLevel = level;
		if (toGame) map.MoveToGame(); else map.MoveToMainMenu();
		Assert.True(Scenes.Get<Animation>("BottomPanel").IsPlaying("bottom_panel_hide"));
		// After 20 frames the window is hidden, the shadow is mid-fade and NextScene is still
		// unset. After 40 more the Loader scene is loaded and the map is destroyed.
		EngineLoop.RunFrames(20);
		Assert.False(On("SettingsPanel"));
		Assert.InRange(Alpha("Shadow"), 0.1f, 0.9f);
		Assert.Null(Player.I.NextScene);
		EngineLoop.RunFrames(40);
		Assert.False(map);
		Assert.Equal(next, Player.I.NextScene);
		Assert.Equal("Loader", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AGlobalSingletonIsTheSceneCopyFirstWokenAndNoOther()
	{
		// Both components are added while the object is inactive, so neither wakes yet. On
		// activation the reader wakes first, and its Player.I finds the not-yet-woken Player on
		// the now active object.
		var go = new GameObject();
		go.SetActive(false);
		var reader = go.AddComponent<ReadsPlayerOnWaking>();
		Player player = go.AddComponent<Player>();
		go.SetActive(true);
		Assert.Same(player, reader.player);
		// This copy wakes with the instance already set, so its Awake destroys its object and the
		// copy converts to false.
		Player extra = new GameObject().AddComponent<Player>();
		Assert.False(extra);
		Assert.Same(player, Player.I);
	}

	class ReadsPlayerOnWaking : MonoBehaviour
	{
		public Player player;
		void Awake() { player = Player.I; }
	}

	[Fact]
	public void UpdateButtonsRefreshesEnabledLevelButtonsFromThePlayer()
	{
		MetaMapManager map = Map(); // a new player: level 1 open
		Player.I.MaxAvailableLevel = 5;
		Player.I.CurrentLevel = 3;
		Player.I.levelUnlock[6] = 1;
		Scenes.Objects["Level9"].SetActive(false);
		map.UpdateButtons();
		Assert.True(On("SelectEffect"));
		Assert.Equal("Level3", map.selectEffect.transform.parent.name);
		// The second letter of each state name is used: kNormal gives N, kDisabled gives D. Levels
		// 1-4 are below 5, levels 5, 6 and 8 are locked, and level 7 is open through
		// levelUnlock[6]. Level 9 keeps its earlier state because, while inactive, it is
		// unsubscribed from the refresh.
		Assert.Equal("NNNNDDNDN", string.Concat(Enumerable.Range(1, 9).Select(i => State("Level" + i).ToString()[1])));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void StoreStateSetsLabelsButtonsAndTellsListeners(bool ready)
	{
		MetaMapManager map = Map();
		bool? told = null;
		map.OnStoreButtonsStateChanged += state => told = state;
		map.ActivateButton(ready);
		Assert.Equal(ready, told);
		Assert.Equal(ready ? Color.white : map.m_DisabledColor, map.m_RestoreButtonLabel.color);
		Assert.Equal(ready ? kNormal : kDisabled, State("BuyButton"));
	}

	[Fact]
	public void RestoreFadesTheLoadingShadowAndSpinnerIn()
	{
		Map().OnButtonRestore_Clicked();
		Assert.True(On("LoadingShadow") && On("LoadingSpinner"));
		EngineLoop.RunFrames(60);
		// After 60 frames at 0.02 s each, the loading shadow has faded to about 0.5 and the
		// spinner to full alpha.
		Assert.Equal(0.5f, Alpha("LoadingShadow"), 0.05f);
		Assert.Equal(1f, Alpha("LoadingSpinner"), 0.05f);
	}
}

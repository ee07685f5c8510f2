// The start: runs the map screen, the unlock-levels panel, the music box and a filled sprite as the
// engine would, clicks their buttons (calls the handlers their events would) and prints what each
// job did. Where the ad or the store service would answer, this program stands in for it and says so.
using System;
using System.Linq;
using QuavoVex;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	/// <summary>
	/// Joins its parts with commas into one console line, so each step's results read side by side.
	/// </summary>
	static void Say(params object[] parts) => Console.WriteLine(string.Join(", ", parts));
	/// <summary>
	/// Reads activeSelf of the object registered under that name, so a window that is hidden but
	/// still exists prints as off.
	/// </summary>
	static string On(string name) => name + (Scenes.Objects[name].activeSelf ? " on" : " off");
	static string State(string name) => name + " " + Scenes.Get<tk2dSpriteButton>(name).ButtonState;
	static string Frame(string name) => "frame " + Scenes.Get<tk2dSpriteAnimator>(name).CurrentFrame;
	static string Alpha(string name) => name + $" alpha {Scenes.Get<tk2dSprite>(name).alpha:F2}";
	/// <summary>
	/// A clip counts as playing for only 0.3 s (15 frames of 0.02 s) after Play, so this must be
	/// read right after the clip starts.
	/// </summary>
	static bool Played(string clip) => Scenes.Get<Animation>("BottomPanel").IsPlaying(clip);

	static void Main()
	{
		// Checked before the map is built, because building it writes GameRated (the tests find 0
		// there afterwards). With no saved prefs file this prints False.
		Say("== Map screen, level 8, trophies off, later start: " + PlayerPrefs.HasKey("GameRated"));
		// Set before the map is built, so the TrophyButton is built hidden and step 1 prints it
		// off.
		ProjectSettings.I.isTrophiesEnabled = false;
		// Player.I creates the Player here on first use, and its Awake reads MaxAvailableLevel
		// from PlayerPrefs. Math.Max keeps a saved level that is higher than 8.
		Player.I.MaxAvailableLevel = Math.Max(Player.I.MaxAvailableLevel, 8); // as far as play has gone
		// Made first, and kept across scene loads as a global singleton, so the leaving steps can
		// print that it survived.
		AudioManager audio = Scenes.Audio();
		// The rewarded-video hook handed to the map: it prints its line and calls OnVideoWatched
		// in the same call, with no waiting.
		Action<UnlockLevelsPanel> showVideo = panel =>
		{
			Say("   [ad stand-in] the rewarded video was watched");
			panel.OnVideoWatched();
		};
		MetaMapManager map = Scenes.Map(showVideo);
		// Two frames let the pending Start calls run and the opening clips begin before step 1
		// reads them.
		EngineLoop.RunFrames(2);
		Say("1. open: GameRated " + PlayerPrefs.GetInt("GameRated"), On("RateUsPanel"), On("BuyButton"), State("RestoreButton"), On("TrophyButton"), "bottom_panel_show " + Played("bottom_panel_show"), Alpha("Shadow"));
		// 60 frames are 1.2 s, long enough for the shadow fade to end and switch Shadow off.
		EngineLoop.RunFrames(60);
		Say("   60 frames on", On("Shadow"));
		map.OpenAchievementsPanel();
		map.OpenSettingsPanel();
		Say("2. " + On("AchievementsPanel"), On("SettingsPanel"));
		// With MaxAvailableLevel 8, buttons 1-7 open by number, and Level8 opens only if
		// levelUnlock[7] is 1. The CurrentLevel button takes SelectEffect as its child.
		map.UpdateButtons();
		Say("4. UpdateButtons: " + On("SelectEffect") + " at " + map.selectEffect.transform.parent.name, State("Level7"), State("Level8"));
		// Subscribed before ActivateButton, so the line prints when the store state is announced.
		map.OnStoreButtonsStateChanged += ready => Say("5. [store stand-in] ready " + ready + ": OnStoreButtonsStateChanged(" + ready + ")");
		// Ready state: BuyButton goes to kNormal and the labels leave m_DisabledColor.
		map.ActivateButton(true);
		Say("   " + State("BuyButton"), "label green " + map.m_BuyButtonLabel.color.g);
		map.OnButtonRestore_Clicked();
		// Restore switches on LoadingShadow and LoadingSpinner and fades them in over these 60
		// frames.
		EngineLoop.RunFrames(60);
		Say("6. restore: " + Alpha("LoadingShadow"), Alpha("LoadingSpinner"));

		Say("== Unlock levels panel");
		map.windowManager.ShowWnd("UnlockLevelsPanel", true, false);
		var unlock = Scenes.Get<UnlockLevelsPanel>("UnlockLevelsPanel");
		// The store and ad answers are given false and then true, so the panel ends ready for the
		// video click.
		foreach (bool answer in new[] { false, true })
		{
			unlock.OnProductsDataResult(answer);
			Say("3. [store stand-in] product data " + answer + ": " + On("UnlockBuyLabel"), On("UnlockBuySpinner"), Frame("UnlockBuySpinner"), State("UnlockBuyButton"));
			unlock.ChangeVideoButtonState(answer);
			Say("4. [ad stand-in] video available " + answer + ": " + On("UnlockPlayIcon"), On("UnlockPlaySpinner"), Frame("UnlockPlaySpinner"), State("UnlockPlayButton"));
		}
		Say("1. watch a video: " + State("Level8"));
		// The click goes through the showVideo hook given to Scenes.Map, which calls
		// OnVideoWatched.
		unlock.OnButtonVideo_Clicked();
		EngineLoop.RunFrames(20);
		// Player.Save writes the key levelUnlock plus the index, so levelUnlock7 shows whether the
		// unlock for level 8 reached PlayerPrefs.
		Say("   levelUnlock[7] " + Player.I.levelUnlock[7], "CurrentLevel " + Player.I.CurrentLevel, State("Level8"), On("UnlockLevelsPanel"), On("AudioManager"), "saved " + PlayerPrefs.GetInt("levelUnlock7"));
		map.ActivateButton(false);
		Say("   panel: " + On("UnlockBuyLabel"), State("UnlockBuyButton"));
		map.windowManager.ShowWnd("UnlockLevelsPanel", true, false);
		unlock.OnButtonClose_Clicked();
		EngineLoop.RunFrames(20);
		Say("2. close: " + On("UnlockLevelsPanel"));

		Say("== Map screen, leaving");
		// Leaves first for the main menu and then rebuilds the map, because leaving loads the
		// Loader scene and destroys the map object.
		foreach (bool toGame in new[] { false, true })
		{
			if (toGame) // the map scene again, after the Loader
				map = Scenes.Map(showVideo);
			map.OpenSettingsPanel();
			if (toGame) map.MoveToGame(); else map.MoveToMainMenu();
			// Read straight after the call, while the hide clip is inside its 0.3 s.
			Say("3. " + (toGame ? "MoveToGame" : "MoveToMainMenu") + ": bottom_panel_hide " + Played("bottom_panel_hide"));
			EngineLoop.RunFrames(20);
			Say("   " + On("SettingsPanel"), Alpha("Shadow"));
			EngineLoop.RunFrames(40);
			// !map uses the engine's bool conversion, which is true once the map object is
			// destroyed. audio stays because DontDestroyOnLoad kept its object.
			Say("   NextScene " + Player.I.NextScene, "loaded " + SceneManager.GetActiveScene().name, "map gone " + !map, "AudioManager kept " + (bool)audio);
		}

		Say("== Music box");
		Scenes.MusicBox();
		AudioSource source = audio.GetComponent<AudioSource>();
		// Play track 0, play track 1, then pause track 1. The AudioManager's one AudioSource is
		// read after each click.
		foreach (var (track, play) in new[] { (0, true), (1, true), (1, false) })
		{
			var item = Scenes.Get<MusicBoxItemScript>("Track" + track);
			if (play) item.OnPlayButton_Clicked(); else item.OnPauseButton_Clicked();
			Say((play ? "play " : "pause ") + track + ": " + On("Track0Pause"), On("Track1Pause"), On("Track2Pause"), source.clip.name + " playing " + source.isPlaying);
		}

		Say("== Filled sprite");
		// A fill of 0.25 cuts the 1 x 0.2 quad to x 0..0.25 and the uvs to 0.195 (0.25 x 0.78125).
		tk2dFilledSprite bar = Scenes.FilledSprite(0.25f);
		Mesh mesh = bar.GetComponent<MeshFilter>().mesh;
		Say("1. horizontal 0.25: " + string.Join(" ", mesh.vertices), "uv " + string.Join(" ", mesh.uv));
		bar.fillDirection = tk2dFilledSprite.FillDirection.Vertical;
		bar.isFillInverted = true;
		// ForceBuild rebuilds at once. An inverted vertical fill of 0.25 keeps y 0.15..0.2.
		bar.ForceBuild();
		// Setting scale or color rebuilds the mesh: x now runs to 2, and red converts to green 0
		// in colors32.
		bar.scale = new Vector3(2, 1, 1);
		bar.color = new Color(1, 0, 0, 1);
		Say("2. vertical inverted, scale 2, red: " + string.Join(" ", mesh.vertices), "green " + mesh.colors32[0].g);
		// Moving the min corner 0.5 left widens the sprite, so its scale grows and its position
		// moves left.
		bar.ReshapeBounds(new Vector3(-0.5f, 0, 0), Vector3.zero);
		Say("3. ReshapeBounds 0.5 to the left: scale " + bar.scale, "position " + bar.transform.position);
		// The rect size in pixels scales at 0.01 units each, so the 64 x 64 rect spans 0.64 units
		// each way.
		GameObject icon = tk2dFilledSprite.CreateFromTexture(new Texture { name = "icon", width = 64, height = 64 }, new tk2dSpriteCollectionSize(), new Rect(0, 0, 64, 64), new Vector2(32, 32));
		Say("4. AddComponent: " + tk2dFilledSprite.AddComponent(new GameObject(), bar.Collection, "progress"), "CreateFromTexture: " + icon.GetComponent<tk2dSprite>().GetBounds().size);
		// temp adds a child sphere named by index on each of the four vertices, at x scale 20.
		bar.temp();
		Say("5. TEMP: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == bar.transform).Select(t => t.name + "@" + t.localPosition + "x" + t.localScale.x)));
	}
}

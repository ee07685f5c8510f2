// The engine's part: builds each scene as its scene file would, wiring the fields as the
// inspector does (private [SerializeField] ones included), objects activated after wiring.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuavoVex;
using UnityEngine;
using UnityEngine.Events;

public static class Scenes
{
	// The scene's objects by name
	public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

	/// <summary>
	/// Looks up the exact name Make registered; an unknown name throws KeyNotFoundException from
	/// the dictionary.
	/// </summary>
	public static T Get<T>(string name) where T : Component { return Objects[name].GetComponent<T>(); }

	/// <summary>
	/// GetField with NonPublic does not return private fields declared on base classes, so the loop
	/// climbs the chain. A name that no class declares runs t up to null, and the next GetField
	/// call then throws NullReferenceException.
	/// </summary>
	public static void Wire(object target, string field, object value)
	{
		for (Type t = target.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) { f.SetValue(target, value); return; }
		}
	}

	/// <summary>
	/// A repeated name replaces the dictionary entry. Objects made inactive get Awake and OnEnable
	/// only when activated, so those callbacks see fields wired in between.
	/// </summary>
	static T Make<T>(string name, bool active = true) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(active);
		Objects[name] = go;
		return go.AddComponent<T>();
	}

	// The game's music object, with extras tracks 0 to 2.
	public static AudioManager Audio()
	{
		var audio = Make<AudioManager>("AudioManager", false);
		// AudioManager indexes these by id, so ids 0 to 2 are valid.
		Wire(audio, "extrasClips", Enumerable.Range(0, 3).Select(i => new AudioClip { name = "extras_" + i }).ToArray());
		audio.gameObject.SetActive(true);
		return audio;
	}

	// The map scene: its windows (the unlock-levels panel among them), the map and its level buttons.
	// onShowVideo stands where the ad service's rewarded video is wired.
	public static MetaMapManager Map(Action<UnlockLevelsPanel> onShowVideo)
	{
		var windows = Make<wqWindowManager>("WindowManager");
		windows.gameObject.AddComponent<wqSingleWindowManager>().wndManager = windows;

		// It starts inactive like the other windows, so ShowWnd with onlyIfNoneShown finds nothing
		// shown.
		var unlock = Make<UnlockLevelsPanel>("UnlockLevelsPanel", false);
		unlock.m_BuyButton = Make<tk2dSpriteButton>("UnlockBuyButton");
		unlock.m_BuyAnim = Make<tk2dSpriteAnimator>("UnlockBuySpinner");
		unlock.m_BuyLabel = Make<tk2dTextMesh>("UnlockBuyLabel");
		unlock.m_PlayButton = Make<tk2dSpriteButton>("UnlockPlayButton");
		unlock.m_PlayAnim = Make<tk2dSpriteAnimator>("UnlockPlaySpinner");
		unlock.m_PlayIcon = Make<tk2dSprite>("UnlockPlayIcon");
		var showVideo = new UnityEvent();
		showVideo.AddListener(() => onShowVideo(unlock));
		Wire(unlock, "m_OnShowVideoButtonClick", showVideo);
		// ShowWnd finds windows by object name, so these names must match the strings callers
		// pass.
		Wire(windows, "windows", new[] { "RateUsPanel", "AchievementsPanel", "SettingsPanel" }
			.Select(n => Make<wqWindowCustomClip>(n, false)).Append(unlock).ToArray());

		var map = Make<MetaMapManager>("MetaMapManager", false);
		map.windowManager = windows;
		Wire(map, "bottomPanelAnim", Make<Animation>("BottomPanel"));
		Wire(map, "shadowScene", Make<tk2dSprite>("Shadow"));
		Wire(map, "trophyButton", Make<Transform>("TrophyButton").gameObject);
		// It starts hidden; MapLevelButton reparents it under the button of the current level.
		map.selectEffect = Make<Transform>("SelectEffect", false).gameObject;
		map.m_BuyButton = Make<tk2dSpriteButton>("BuyButton");
		map.m_BuyButtonLabel = Make<tk2dTextMesh>("BuyButtonLabel");
		map.m_RestoreButton = Make<tk2dSpriteButton>("RestoreButton");
		map.m_RestoreButtonLabel = Make<tk2dTextMesh>("RestoreButtonLabel");
		map.m_ShadowBack = Make<tk2dSprite>("LoadingShadow", false);
		map.m_SpriteAnim = Make<tk2dSprite>("LoadingSpinner", false);
		// It is activated before the buttons, whose OnEnable subscribes through MetaMapManager.I.
		map.gameObject.SetActive(true);

		// Levels 1 to 50 index Player.I.levelUnlock at levelNum - 1, from 0 to 49.
		for (int i = 1; i <= 50; i++)
		{
			var button = Make<MapLevelButton>("Level" + i, false);
			button.levelNum = i;
			button.gameObject.SetActive(true);
		}
		return map;
	}

	public static void MusicBox()
	{
		var box = Make<MusicBoxManager>("MusicBox", false);
		var playList = new Transform[3];
		// The ids 0 to 2 match the three extras clips; each Pause button starts hidden.
		for (int i = 0; i < 3; i++)
		{
			var item = Make<MusicBoxItemScript>("Track" + i);
			item.box = box;
			item.id = i;
			item.Play = Make<tk2dSpriteButton>("Track" + i + "Play");
			item.Pause = Make<tk2dSpriteButton>("Track" + i + "Pause", false);
			playList[i] = item.transform;
		}
		Wire(box, "playList", playList);
		box.gameObject.SetActive(true);
	}

	// A progress bar over 100 x 20 pixels of a texture, at 100 pixels a unit
	public static tk2dFilledSprite FilledSprite(float fillValue, tk2dFilledSprite.FillDirection direction = tk2dFilledSprite.FillDirection.Horizontal, bool inverted = false)
	{
		// With anchor (0,0) at 100 pixels a unit, the 100 x 20 region spans (0,0) to (1,0.2). Its
		// UVs end at 100/128 = 0.78125 and 20/32 = 0.625.
		var texture = new Texture { name = "progress", width = 128, height = 32 };
		GameObject source = tk2dBaseSprite.CreateFromTexture<tk2dSprite>(texture, new tk2dSpriteCollectionSize(), new Rect(0, 0, 100, 20), new Vector2(0, 0));
		var bar = Make<tk2dFilledSprite>("ProgressBar", false);
		// Only the collection is kept. The temporary object that built it is destroyed.
		bar.Collection = source.GetComponent<tk2dSprite>().Collection;
		UnityEngine.Object.Destroy(source);
		bar.fillValue = fillValue;
		bar.fillDirection = direction;
		bar.isFillInverted = inverted;
		bar.gameObject.SetActive(true);
		return bar;
	}
}

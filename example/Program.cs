// The start: runs the map screen, the unlock-levels panel, the music box and a filled sprite as
// the engine would, clicks their buttons (calls the handlers their events would) and prints what
// each job did. Where the ad or the store service would answer, this program stands in for it.
using System;
using System.Linq;
using QuavoVex;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static bool Shown(string name) { return Scenes.Objects[name].activeSelf; }
    static tk2dSpriteButton.eButtonState State(string name) { return Scenes.Get<tk2dSpriteButton>(name).ButtonState; }
    static tk2dSpriteAnimator Anim(string name) { return Scenes.Get<tk2dSpriteAnimator>(name); }

    static void Main()
    {
        Console.WriteLine("== Map screen (MetaMapManager)");
        bool firstStart = !PlayerPrefs.HasKey("GameRated");
        ProjectSettings.I.isTrophiesEnabled = false;
        Player.I.MaxAvailableLevel = Math.Max(Player.I.MaxAvailableLevel, 8); // as far as play has gone
        AudioManager audio = Scenes.Audio();
        MetaMapManager map = Scenes.Map(panel =>
        {
            Console.WriteLine("  [ad service stand-in] the rewarded video was watched");
            panel.OnVideoWatched();
        });
        Console.WriteLine($"1. open ({(firstStart ? "first start" : "later start")}, level {Player.I.MaxAvailableLevel}): GameRated={PlayerPrefs.GetInt("GameRated")}, RateUsPanel open={Shown("RateUsPanel")}, "
            + $"buy/restore shown={Shown("BuyButton")}/{Shown("RestoreButton")} {State("BuyButton")}, label {Scenes.Get<tk2dTextMesh>("BuyButtonLabel").color}, trophy button shown={Shown("TrophyButton")}");
        EngineLoop.RunFrames(2);
        Console.WriteLine($"   bottom_panel_show playing={Scenes.Get<Animation>("BottomPanel").IsPlaying("bottom_panel_show")}, shadow alpha={Scenes.Get<tk2dSprite>("Shadow").alpha:F2}");
        EngineLoop.RunFrames(60);
        Console.WriteLine($"   after 60 frames: shadow alpha={Scenes.Get<tk2dSprite>("Shadow").alpha:F2}, shown={Shown("Shadow")}");

        map.OpenAchievementsPanel();
        map.OpenSettingsPanel();
        Console.WriteLine($"2. achievements and settings: AchievementsPanel open={Shown("AchievementsPanel")}, SettingsPanel open={Shown("SettingsPanel")}");

        map.UpdateButtons();
        Console.WriteLine($"4. UpdateButtons: select effect shown={Shown("SelectEffect")} on {Scenes.Objects["SelectEffect"].transform.parent.name}, Level1 {State("Level1")}, Level2 {State("Level2")}");

        map.OnStoreButtonsStateChanged += ready => Console.WriteLine($"   OnStoreButtonsStateChanged({ready})");
        Console.WriteLine("5. [store service stand-in] the store is ready: ActivateButton(true)");
        map.ActivateButton(true);
        Console.WriteLine($"   buy {State("BuyButton")}, restore {State("RestoreButton")}, labels {Scenes.Get<tk2dTextMesh>("BuyButtonLabel").color}");
        Console.WriteLine("   [store service stand-in] the store is not ready: ActivateButton(false)");
        map.ActivateButton(false);
        Console.WriteLine($"   buy {State("BuyButton")}, restore {State("RestoreButton")}, labels {Scenes.Get<tk2dTextMesh>("RestoreButtonLabel").color}");

        map.OnButtonRestore_Clicked();
        EngineLoop.RunFrames(60);
        Console.WriteLine($"6. restore: loading shadow alpha={map.m_ShadowBack.alpha:F2}, spinner alpha={map.m_SpriteAnim.alpha:F2}");

        Console.WriteLine("== Unlock levels panel (UnlockLevelsPanel)");
        map.windowManager.ShowWnd("UnlockLevelsPanel", true, false);
        var unlock = Scenes.Get<UnlockLevelsPanel>("UnlockLevelsPanel");
        Console.WriteLine("3. [store service stand-in] product data not loaded: OnProductsDataResult(false)");
        unlock.OnProductsDataResult(false);
        Console.WriteLine($"   buy label shown={Shown("UnlockBuyLabel")}, spinner playing={Anim("UnlockBuySpinner").Playing} from frame {Anim("UnlockBuySpinner").CurrentFrame}, button {State("UnlockBuyButton")}");
        Console.WriteLine("   [store service stand-in] product data loaded: OnProductsDataResult(true)");
        unlock.OnProductsDataResult(true);
        Console.WriteLine($"   buy label shown={Shown("UnlockBuyLabel")}, spinner shown={Shown("UnlockBuySpinner")}, button {State("UnlockBuyButton")}");
        Console.WriteLine("4. [ad service stand-in] no video available: ChangeVideoButtonState(false)");
        unlock.ChangeVideoButtonState(false);
        Console.WriteLine($"   play icon shown={Shown("UnlockPlayIcon")}, spinner playing={Anim("UnlockPlaySpinner").Playing} from frame {Anim("UnlockPlaySpinner").CurrentFrame}, button {State("UnlockPlayButton")}");
        Console.WriteLine("   [ad service stand-in] a video is available: ChangeVideoButtonState(true)");
        unlock.ChangeVideoButtonState(true);
        Console.WriteLine($"   play icon shown={Shown("UnlockPlayIcon")}, button {State("UnlockPlayButton")}");

        int level = Player.I.MaxAvailableLevel;
        Console.WriteLine($"1. watch a video to unlock level {level} (open before: {State("Level" + level)})");
        unlock.OnButtonVideo_Clicked();
        Console.WriteLine($"   levelUnlock[{level - 1}]={Player.I.levelUnlock[level - 1]}, CurrentLevel={Player.I.CurrentLevel}, Level{level} {State("Level" + level)}, panel open={Shown("UnlockLevelsPanel")}, music on={audio.gameObject.activeSelf}, saved={PlayerPrefs.GetInt("levelUnlock" + (level - 1))}");
        Console.WriteLine("5. [store service stand-in] the store is ready, after the panel hid: ActivateButton(true)");
        map.ActivateButton(true);
        Console.WriteLine($"   panel buy button {State("UnlockBuyButton")}, label shown={Shown("UnlockBuyLabel")}");
        map.windowManager.ShowWnd("UnlockLevelsPanel", true, false);
        unlock.OnButtonClose_Clicked();
        Console.WriteLine($"2. close: panel open={Shown("UnlockLevelsPanel")}");

        map.MoveToMainMenu();
        EngineLoop.RunFrames(60);
        Console.WriteLine($"3. main menu: windows open={Shown("AchievementsPanel") || Shown("SettingsPanel")}, bottom_panel_hide playing={Scenes.Get<Animation>("BottomPanel").IsPlaying("bottom_panel_hide")}, "
            + $"shadow alpha={Scenes.Get<tk2dSprite>("Shadow").alpha:F2}, NextScene={Player.I.NextScene}, loaded {SceneManager.GetActiveScene().name}");
        map.MoveToGame();
        EngineLoop.RunFrames(60);
        Console.WriteLine($"   game: NextScene={Player.I.NextScene}, loaded {SceneManager.GetActiveScene().name}");

        Console.WriteLine("== Music box (MusicBoxManager, MusicBoxItemScript)");
        MusicBoxManager box = Scenes.MusicBox();
        AudioSource source = audio.GetComponent<AudioSource>();
        Func<string> items = () => string.Join(" ", new[] { 0, 1, 2 }.Select(i => Shown("Track" + i + "Pause") ? "Pause" : "Play"));
        Scenes.Get<MusicBoxItemScript>("Track0").OnPlayButton_Clicked();
        Console.WriteLine($"1. play track 0: buttons {items()}, playing {source.clip.name}={source.isPlaying}");
        Scenes.Get<MusicBoxItemScript>("Track1").OnPlayButton_Clicked();
        Console.WriteLine($"2. play track 1: buttons {items()}, playing {source.clip.name}={source.isPlaying}");
        Scenes.Get<MusicBoxItemScript>("Track1").OnPauseButton_Clicked();
        Console.WriteLine($"3. pause: buttons {items()}, clip {source.clip.name}, playing={source.isPlaying}");

        Console.WriteLine("== Filled sprite (tk2dFilledSprite)");
        tk2dFilledSprite bar = Scenes.FilledSprite(0.25f);
        Mesh mesh = bar.GetComponent<MeshFilter>().mesh;
        Console.WriteLine($"1. horizontal 0.25: vertices {string.Join(" ", mesh.vertices)}, uvs {string.Join(" ", mesh.uv)}, material {bar.GetComponent<Renderer>().material.name}");
        bar.fillDirection = tk2dFilledSprite.FillDirection.Vertical;
        bar.isFillInverted = true;
        bar.fillValue = 0.5f;
        bar.ForceBuild();
        Console.WriteLine($"2. vertical inverted 0.5: vertices {string.Join(" ", mesh.vertices)}");
        bar.scale = new Vector3(2, 1, 1);
        bar.color = new Color(1, 0, 0, 1);
        Console.WriteLine($"   scale 2: vertices {string.Join(" ", mesh.vertices)}, red: vertex colour r={mesh.colors32[0].r}");
        bar.ReshapeBounds(new Vector3(-0.5f, 0, 0), Vector3.zero);
        Console.WriteLine($"3. ReshapeBounds by -0.5 to the left: scale {bar.scale}, position {bar.transform.position}");
        var collection = bar.Collection;
        Console.WriteLine($"4. AddComponent by id and by name: {tk2dFilledSprite.AddComponent(new GameObject("ById"), collection, 0).GetType().Name}, "
            + $"{tk2dFilledSprite.AddComponent(new GameObject("ByName"), collection, "progress").GetType().Name}; CreateFromTexture: "
            + tk2dFilledSprite.CreateFromTexture(new Texture { name = "icon", width = 64, height = 64 }, new tk2dSpriteCollectionSize(), new Rect(0, 0, 64, 64), new Vector2(32, 32)).GetComponent<tk2dSprite>().CurrentSprite.positions[0]);
        bar.temp();
        Transform[] spheres = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == bar.transform).ToArray();
        Console.WriteLine($"5. TEMP: {spheres.Length} spheres {string.Join(" ", spheres.Select(t => t.name + "@" + t.localPosition))}, scale {spheres[0].localScale}");
    }
}

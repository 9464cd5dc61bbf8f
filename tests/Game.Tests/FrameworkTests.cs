using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The scene base, popups, buttons and touch, sound.
public class FrameworkTests
{
    static PointerEventData Pointer(Vector2 position)
    {
        return new PointerEventData(null) { position = position };
    }

    // What the context's sound manager has playing on a layer.
    static List<string> Playing(GameContextView view, SoundLayer layer)
    {
        IDictionary layers = (IDictionary)typeof(SoundManager).GetField("m_Layers", TestGame.Any).GetValue(view.Get<SoundManager>());
        object state = layers[layer];
        return state == null ? new List<string>() : (List<string>)state.GetType().GetField("playing").GetValue(state);
    }

    static List<GameSceneID> RateUsScenes()
    {
        return (List<GameSceneID>)typeof(GameData).GetField("RateusSceneList", TestGame.Any).GetValue(GameData.Instance);
    }

    static int Open(string popup)
    {
        return Object.FindObjectsOfType<AppModalView>().Count(v => v.name == popup + "(Clone)");
    }

    // A popup prefab as built in the editor: the popup view with its key and a close button.
    static void PopupPrefab(string name)
    {
        GameObject prefab = Resources.Load<GameObject>(name);
        prefab.AddComponent<CCPopupView>().popupkey = name;
        GameObject close = Resources.Load<GameObject>(name + "/close");
        close.transform.SetParent(prefab.transform, false);
        close.AddComponent<CCButton>().ButtonID = GameButtonID.Popup_Close;
    }

    // A scene's manager with its back button, as the scene file holds it.
    static CCSceneBase CreateScene(GameSceneID next, out CCButton back)
    {
        GameObject root = new GameObject("SceneManager");
        root.SetActive(false);
        CCSceneBase scene = root.AddComponent<CCSceneBase>();
        scene.NextSceneID = next;
        back = Program.Add<CCButton>(root, "back");
        back.ButtonID = GameButtonID.Scene_Back;
        root.SetActive(true);
        TestGame.Run(0.1f);
        return scene;
    }

    // The scene starts with the bride built, her pose kept and the entry counted; the
    // transition's finish starts the scene's music. Its back button leaves for NextSceneID through
    // the transition, and the old scene then puts the bride back, saves and clears its progress
    // and closes its popups.
    [Fact]
    public void SceneBaseKeepsTheBrideAndEndsThroughItsBackButton()
    {
        GameContextView view = TestGame.Start(GameSceneID.MakeUp);
        TestGame.TransitionPrefab();
        PopupPrefab("TestPopup");
        GameData.Instance.lastSceneId = GameSceneID.Map;
        CCButton back;
        CreateScene(GameSceneID.Map, out back);

        CCCharacterControl bride = view.m_CharacterManager.MainCharacter;
        Assert.True(bride.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("CCBehavior_Entries"));
        Assert.Equal(new[] { GameSceneID.MakeUp }, RateUsScenes());

        Assert.Empty(Playing(view, SoundLayer.Music));
        view.Get<GameLoadLevelFinishedSignal>().Dispatch();
        Assert.Equal(new List<string> { "bg/prom_queen_activities_music" }, Playing(view, SoundLayer.Music));
        Assert.Equal(0, Open("Panel_SceneLock"));

        // Playing: the bride moves, progress is made, a popup is open.
        Vector3 pose = bride.transform.localPosition;
        bride.transform.localPosition = pose + new Vector3(300f, 0f, 0f);
        GameData.Instance.GetSceneProcessData(GameSceneID.MakeUp).SceneValue = 40;
        GameMainController.Instance.ShowPopup("TestPopup");
        TestGame.Run(0.6f);
        int saves = 0, closes = 0;
        view.Get<SceneProcessSaveSignal>().AddListener(() => saves++);
        view.Get<CCPopupViewCloseSignal>().AddListener(() => closes++);
        bool finished = false;
        view.Get<GameLoadLevelFinishedSignal>().AddListener(() => finished = true);

        back.OnPointerClick(Pointer(Vector2.zero));
        for (int i = 0; i < 150 && !finished; i++)
            Engine.Step(1f / 30f);

        Assert.True(finished);
        Assert.Equal(GameSceneID.Map, GameData.Instance.CurSceneID);
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Equal(pose, bride.transform.localPosition);
        Assert.False(bride.gameObject.activeSelf);
        Assert.Equal(1, saves);
        Assert.Equal(0, GameData.Instance.GetSceneProcessData(GameSceneID.MakeUp).SceneValue);
        Assert.Equal(1, closes);
        Assert.Equal(0, Open("TestPopup"));
    }

    // At the first launch (no scene before) a scene begins by itself; a locked scene then
    // opens the scene-lock popup, except the party entrance, which has its own limit popup.
    [Fact]
    public void LockedSceneOpensTheLockPopupButNotAtThePartyEntrance()
    {
        GameContextView view = TestGame.Start(GameSceneID.PartyEntrance);
        CCButton back;
        CreateScene(GameSceneID.Map, out back);
        Assert.True(view.m_StoreData.IsCurSceneLock);
        Assert.Equal(new List<string> { "bg/prom_queen_activities_music" }, Playing(view, SoundLayer.Music));
        Assert.Equal(0, Open("Panel_SceneLock"));

        view = TestGame.Start(GameSceneID.HairSalon);
        CreateScene(GameSceneID.Map, out back);
        Assert.Equal(1, Open("Panel_SceneLock"));
        // A locked scene is not counted towards rate-us.
        Assert.Empty(RateUsScenes());
        // The back key is consumed while a popup shows: the scene stays.
        view.Get<BackButtonService>().BackButtonPressed();
        TestGame.Run(0.5f);
        Assert.Null(Object.FindObjectOfType<SceneSwitchControl>());
        Assert.Equal(GameSceneID.HairSalon, GameData.Instance.CurSceneID);
    }

    // ShowPopup opens a masked popup that grows from nothing in half a second; its close
    // button shrinks it, removes it and the mask, and reports its key.
    [Fact]
    public void PopupGrowsOpenAndReportsItsKeyWhenClosed()
    {
        GameContextView view = TestGame.Start(GameSceneID.Map);
        PopupPrefab("TestPopup");
        List<string> closed = new List<string>();
        view.Get<OnPopupClosedSingnal>().AddListener(closed.Add);
        GameMainController main = GameMainController.Instance;

        main.ShowPopup("TestPopup");
        TestGame.Run(0.25f);
        CCPopupView popup = Object.FindObjectOfType<CCPopupView>();
        Assert.InRange(popup.transform.localScale.x, 0.05f, 0.95f);
        TestGame.Run(0.4f);
        Assert.Equal(Vector3.one, popup.transform.localScale);
        Assert.True(main.isPopupShowing);
        GameObject mask = Object.FindObjectOfType<ModalsCanvas>().mask;
        Assert.True(mask.activeSelf);

        popup.transform.Find("close").GetComponent<CCButton>().OnPointerClick(Pointer(Vector2.zero));
        TestGame.Run(0.25f);
        Assert.Equal(1, Open("TestPopup"));
        Assert.Empty(closed);
        TestGame.Run(0.4f);
        Assert.Equal(0, Open("TestPopup"));
        Assert.False(main.isPopupShowing);
        Assert.False(mask.activeSelf);
        Assert.Equal(new List<string> { "TestPopup" }, closed);
    }

    // The back key closes the newest popup only while touch is on; a non-masked popup
    // leaves the mask down; the close signal closes every open popup, each reported once.
    [Fact]
    public void BackKeyClosesThePopupOnlyWithTouchOn()
    {
        GameContextView view = TestGame.Start(GameSceneID.Map);
        PopupPrefab("TestPopup");
        PopupPrefab("OtherPopup");
        List<string> closed = new List<string>();
        view.Get<OnPopupClosedSingnal>().AddListener(closed.Add);
        GameMainController main = GameMainController.Instance;
        main.ShowPopup("TestPopup", IModalMaskType.NonMasked);
        main.ShowPopup("OtherPopup", IModalMaskType.NonMasked);
        TestGame.Run(0.6f);
        Assert.False(Object.FindObjectOfType<ModalsCanvas>().mask.activeSelf);
        BackButtonService backKey = view.Get<BackButtonService>();

        main.SetTouchEnable(false);
        backKey.BackButtonPressed();
        TestGame.Run(0.6f);
        Assert.Equal(2, Object.FindObjectsOfType<AppModalView>().Length);

        main.SetTouchEnable(true);
        backKey.BackButtonPressed();
        TestGame.Run(0.6f);
        Assert.Equal(1, Open("TestPopup"));
        Assert.Equal(0, Open("OtherPopup"));

        main.ShowPopup("OtherPopup", IModalMaskType.NonMasked);
        TestGame.Run(0.6f);
        view.Get<CCPopupViewCloseSignal>().Dispatch();
        view.Get<CCPopupViewCloseSignal>().Dispatch();
        TestGame.Run(0.6f);
        Assert.False(main.isPopupShowing);
        Assert.Equal(new[] { "OtherPopup", "OtherPopup", "TestPopup" }, closed.OrderBy(k => k));
    }

    // A pressed button grows by a tenth of its own scale and settles on release; a click
    // plays its sound and reports the button and its item; a disabled button stays silent. The
    // sound button mutes every layer and back.
    [Fact]
    public void ButtonsClickWithSoundAndTheSoundButtonMutes()
    {
        GameContextView view = TestGame.Start(GameSceneID.Map);
        GameObject root = new GameObject("Panel");
        root.SetActive(false);
        CCItemButton item = Program.Add<CCItemButton>(root, "item");
        Program.Set(item, "m_ItemID", GameItemID.Feed_001);
        item.transform.localScale = new Vector3(2f, 2f, 1f);
        SoundButtonView sound = Program.Add<SoundButtonView>(root, "sound");
        Image icon = sound.gameObject.AddComponent<Image>();
        sound.onSprite = Resources.Load<Sprite>("sound_on");
        sound.offSprite = Resources.Load<Sprite>("sound_off");
        root.SetActive(true);
        TestGame.Run(0.1f);
        Assert.Same(sound.onSprite, icon.sprite);

        List<string> heard = new List<string>();
        item.onPress += (b, down) => heard.Add("press " + down);
        item.onClick += b => heard.Add("click " + b.ButtonID);
        item.onItemClick += id => heard.Add("item " + id);
        item.OnPointerDown(Pointer(Vector2.zero));
        Assert.Equal(new Vector3(2.2f, 2.2f, 1.1f), item.transform.localScale);
        item.OnPointerUp(Pointer(Vector2.zero));
        Assert.Equal(new Vector3(2f, 2f, 1f), item.transform.localScale);
        item.OnPointerClick(Pointer(Vector2.zero));
        Assert.Equal(new[] { "press True", "press False", "click " + item.ButtonID, "item Feed_001" }, heard);
        Assert.Equal(new List<string> { "1.01" }, Playing(view, SoundLayer.Main));

        view.Get<SoundManager>().StopSoundLayer(SoundLayer.Main);
        item.SetEnable(false);
        item.OnPointerClick(Pointer(Vector2.zero));
        Assert.Equal(4, heard.Count);
        Assert.Empty(Playing(view, SoundLayer.Main));

        sound.OnPointerClick(Pointer(Vector2.zero));
        Assert.False(CCSound.GetSoundEnable());
        Assert.True(CCSound.IsLayerMuted(SoundLayer.Music));
        Assert.Same(sound.offSprite, icon.sprite);
        item.SetEnable(true);
        item.OnPointerClick(Pointer(Vector2.zero));
        Assert.Empty(Playing(view, SoundLayer.Main));

        sound.OnPointerClick(Pointer(Vector2.zero));
        Assert.True(CCSound.GetSoundEnable());
        Assert.False(CCSound.IsLayerMuted(SoundLayer.Main));
        Assert.Same(sound.onSprite, icon.sprite);
    }

    // A drag button follows the pointer with touch off, then glides back at 30 units a
    // second and turns touch on again; while it is held no other drag button takes the pointer.
    // Pausing stops game time and resuming restores it.
    [Fact]
    public void DragButtonFollowsThePointerAndGlidesBack()
    {
        TestGame.Start(GameSceneID.Map);
        GameMainController main = GameMainController.Instance;
        GameObject root = new GameObject("Panel");
        root.SetActive(false);
        CCDragButton drag = Program.Add<CCDragButton>(root, "drag");
        CCDragButton other = Program.Add<CCDragButton>(root, "other");
        drag.transform.localPosition = new Vector3(90f, 0f, 0f);
        GameMainController.UICamera.orthographic = true;
        root.SetActive(true);
        TestGame.Run(0.1f);
        Vector3 home = drag.transform.localPosition;
        int otherPresses = 0;
        other.onPress += (b, down) => otherPresses++;

        drag.OnPointerDown(Pointer(Vector2.zero));
        other.OnPointerDown(Pointer(Vector2.zero));
        Assert.Equal(0, otherPresses);
        drag.OnBeginDrag(Pointer(Vector2.zero));
        Assert.False(main.GetTouchEnable());
        Vector2 to = new Vector2(40f, 30f);
        drag.OnDrag(Pointer(to));
        Assert.Equal(CCTool.GetScreenToUIWorldPos(to), drag.transform.position);
        float glide = Vector3.Distance(drag.transform.position, root.transform.TransformPoint(home)) / 30f;
        Assert.True(glide > 1f);

        drag.OnEndDrag(Pointer(to));
        drag.OnPointerUp(Pointer(to));
        TestGame.Run(glide * 0.5f);
        Assert.False(main.GetTouchEnable());
        Assert.NotEqual(home, drag.transform.localPosition);
        TestGame.Run(glide * 0.5f + 0.1f);
        Assert.True(main.GetTouchEnable());
        Assert.Equal(home, drag.transform.localPosition);

        other.OnPointerDown(Pointer(Vector2.zero));
        Assert.Equal(1, otherPresses);
        other.OnPointerUp(Pointer(Vector2.zero));

        main.PauseGame();
        Assert.Equal(0f, Time.timeScale);
        main.ResumeGame();
        Assert.Equal(1f, Time.timeScale);
    }

    // Background music per scene on the music layer, one at a time; effects on the main
    // layer; a clip played on an object loads from Sounds/ into its AudioSource, pauses with the
    // game and, looping, plays on when asked again. Muting stops what plays; music asked for while
    // muted is remembered but not played.
    [Fact]
    public void SoundPlaysMusicEffectsAndObjectClipsUntilMuted()
    {
        GameContextView view = TestGame.Start(GameSceneID.Map);
        CCSound.PlayBgMusic(GameSceneID.Map);
        Assert.Equal(new List<string> { "bg/prom_queen_map_music" }, Playing(view, SoundLayer.Music));
        CCSound.PlayBgMusic(GameSceneID.Spa);
        Assert.Equal(new List<string> { "bg/prom_queen_activities_music" }, Playing(view, SoundLayer.Music));
        CCSound.PlayTimedSound(GameAudioType.Button_Normal, 2f);
        Assert.Equal(new List<string> { "1.01" }, Playing(view, SoundLayer.Main));

        GameObject speaker = new GameObject("speaker");
        CCSound.Play(speaker, GameAudioType.Button_Normal, true);
        AudioSource source = speaker.GetComponent<AudioSource>();
        Assert.Same(Resources.Load("Sounds/1.01", typeof(AudioClip)), source.clip);
        Assert.True(source.loop);
        Assert.True(source.isPlaying);
        CCSound.PauseSound();
        Assert.False(source.isPlaying);
        CCSound.UnPauseSound();
        Assert.True(source.isPlaying);
        TestGame.Run(0.5f);
        CCSound.Play(speaker, GameAudioType.Button_Normal, true);
        Assert.InRange(source.time, 0.4f, 0.6f);

        CCSound.SetSoundEnable(false);
        Assert.Null(source.clip);
        Assert.Empty(Playing(view, SoundLayer.Music));
        CCSound.PlayBgMusic(GameSceneID.Map);
        CCSound.Play(speaker, GameAudioType.Button_Normal, true);
        Assert.Empty(Playing(view, SoundLayer.Music));
        Assert.Null(source.clip);

        CCSound.SetSoundEnable(true);
        CCSound.PlayBgMusic(GameSceneID.Map);
        Assert.Equal(new List<string> { "bg/prom_queen_map_music" }, Playing(view, SoundLayer.Music));
    }
}

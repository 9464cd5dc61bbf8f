using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The cover page's start and sign-in, the age gate, the game centre buttons,
// the transition interstitial.
public class CoverAgeGateTests
{
    // What the action wrote to the log.
    internal static string Logged(Action action)
    {
        StringWriter log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return log.ToString();
    }

    static void Click(CCButton button)
    {
        button.OnPointerClick(new PointerEventData(null));
    }

    static bool Open(string popup)
    {
        return UnityEngine.Object.FindObjectsOfType<AppModalView>().Any(view => view.name == popup + "(Clone)");
    }

    // The age gate popup prefab: the wheel under the scroll rect with its centre marker, the
    // background that takes drags, the arrows, OK and the cover over OK; the age item prefab.
    static void AgeGatePrefab()
    {
        GameObject prefab = Resources.Load<GameObject>("GameAgeGatePopup");
        GameAgeGateManagerView gate = prefab.AddComponent<GameAgeGateManagerView>();
        gate.popupkey = "GameAgeGatePopup";
        gate.scrollRect = Part<RectTransform>(prefab, "scroll").gameObject;
        gate.dragRolerTrans = Part<RectTransform>(gate.scrollRect, "roler");
        gate.disableOkButton = Part<Image>(prefab, "ok_off").gameObject;
        gate.imageBgUI = Part<GameAgeGateDragView>(prefab, "bg").gameObject;
        foreach (GameButtonID id in new[] { GameButtonID.AgeArrowUp, GameButtonID.AgeArrowDown, GameButtonID.AgeGateOK })
            Part<CCButton>(prefab, id.ToString()).ButtonID = id;

        gate.itemPrefab = Resources.Load<GameObject>("age_item");
        gate.itemPrefab.AddComponent<GameAgeGateDragView>();
        Part<Text>(gate.itemPrefab, "text");
    }

    // The first launch: the cover page opens the age gate, which has grown open.
    static GameAgeGateManagerView OpenAgeGate()
    {
        TestGame.Reset();
        AgeGatePrefab();
        Program.OpenFirstScene();
        TestGame.Run(1f);
        return UnityEngine.Object.FindObjectOfType<GameAgeGateManagerView>();
    }

    static CCButton Button(Component popup, GameButtonID id)
    {
        return popup.GetComponentsInChildren<CCButton>().Single(button => button.ButtonID == id);
    }

    static void Press(Component popup, GameButtonID id)
    {
        Click(Button(popup, id));
        TestGame.Run(0.5f);
    }

    // The social service answers a sign-in; the controller logs the answer only once it listens.
    static bool SignInStarted(GameContextView view)
    {
        return Logged(() => view.Get<ISocialService>().Authenticate()).Contains("onAuthenticateEvent False");
    }

    // With an age of 15 stored, the cover page opens without the age gate and signs in; the
    // start button asks for the map and sends the session start once, however often it is pressed.
    [Fact]
    public void CoverStartSendsSessionStartOnceAndSignsInAStoredTeen()
    {
        TestGame.Reset();
        PlayerPrefs.SetInt("GameAgeKey", 15);
        PlayerPrefs.SetString("AgeGatePopupShowed", "AgeGatePopupShowed");
        TestGame.TransitionPrefab();
        GameContextView view = Program.OpenFirstScene();
        TestGame.Run(2f);
        Assert.False(Open("GameAgeGatePopup"));
        Assert.True(SignInStarted(view));

        GameCoverPageManager cover = UnityEngine.Object.FindObjectOfType<GameCoverPageManager>();
        cover.NextSceneID = GameSceneID.Map;
        CCButton start = cover.GetComponentInChildren<SceneNextButton>();
        string log = Logged(() =>
        {
            Click(start);
            Click(start);
            TestGame.Run(3f);
        });

        Assert.Single(Regex.Matches(log, "ShowSessionStartCommand"));
        Assert.Equal(GameSceneID.Map, GameData.Instance.CurSceneID);
    }

    // The age rule: as with the game centre buttons, a stored age of 12 or 13 is not
    // signed in.
    [Fact]
    public void CoverDoesNotSignInAStoredAgeOfThirteenOrLess()
    {
        foreach (int age in new[] { 12, 13 })
        {
            TestGame.Reset();
            PlayerPrefs.SetInt("GameAgeKey", age);
            PlayerPrefs.SetString("AgeGatePopupShowed", "AgeGatePopupShowed");
            GameContextView view = Program.OpenFirstScene();
            TestGame.Run(2f);

            Assert.False(Open("GameAgeGatePopup"));
            Assert.False(SignInStarted(view));
        }
    }

    // Taps an age item: the wheel turns it to the centre.
    static void Tap(GameAgeGateManagerView gate, int age)
    {
        gate.GetComponentsInChildren<GameAgeGateDragView>().Single(item => item.targetAge == age)
            .OnPointerClick(new PointerEventData(null));
        TestGame.Run(1f);
    }

    // A tapped age comes to the centre and the arrows turn the wheel; OK stays covered while
    // "--" is centred; OK saves the age and the "shown" mark, closes the gate, and the cover page
    // signs in.
    [Fact]
    public void AgeGateTapAndArrowsChooseTheAgeOkSaves()
    {
        GameAgeGateManagerView gate = OpenAgeGate();
        GameContextView view = UnityEngine.Object.FindObjectOfType<GameContextView>();
        Assert.False(SignInStarted(view));

        Tap(gate, -1);
        Assert.Equal(-1, gate.curAge);
        Assert.True(gate.disableOkButton.activeSelf);
        Press(gate, GameButtonID.AgeArrowUp);
        Assert.Equal(26, gate.curAge);
        Assert.False(gate.disableOkButton.activeSelf);
        Press(gate, GameButtonID.AgeArrowDown);
        Press(gate, GameButtonID.AgeArrowDown);
        Assert.Equal(25, gate.curAge);

        Tap(gate, 30);
        Assert.Equal(30, gate.curAge);
        Press(gate, GameButtonID.AgeGateOK);
        TestGame.Run(0.5f);
        GameRecordStateModel record = view.Get<GameRecordStateModel>();
        Assert.Equal(30, record.GetInt("GameAgeKey"));
        Assert.True(record.HasKey("AgeGatePopupShowed"));
        Assert.False(Open("GameAgeGatePopup"));
        Assert.True(SignInStarted(view));
    }

    // The back key: it saves and closes only for a centred age above 13.
    [Fact]
    public void AgeGateBackKeySavesOnlyAboveThirteen()
    {
        GameAgeGateManagerView gate = OpenAgeGate();
        BackButtonService back = UnityEngine.Object.FindObjectOfType<GameContextView>().Get<BackButtonService>();

        Tap(gate, 13);
        back.BackButtonPressed();
        TestGame.Run(1f);
        Assert.True(Open("GameAgeGatePopup"));
        Assert.False(PlayerPrefs.HasKey("AgeGatePopupShowed"));

        Tap(gate, 14);
        back.BackButtonPressed();
        TestGame.Run(1f);
        Assert.False(Open("GameAgeGatePopup"));
        Assert.Equal(14, PlayerPrefs.GetInt("GameAgeKey"));
    }

    // The gate opens with no age chosen ("--" centred, OK covered).
    [Fact]
    public void AgeGateOpensWithNoAgeChosen()
    {
        GameAgeGateManagerView gate = OpenAgeGate();

        Assert.Equal(-1, gate.curAge);
        Assert.True(gate.disableOkButton.activeSelf);
    }

    // The achievements and leaderboard buttons check the network first; offline they open
    // the no-internet popup and ask the social service for nothing; online they sign in first. (The view shows the buttons
    // only on Android or iPhone for ages above 13; on this platform it hides them, and the test
    // presses them as a phone would show them.)
    [Fact]
    public void GameCentreButtonsCheckNetworkThenSignIn()
    {
        GameContextView view = TestGame.Start(GameSceneID.Map);
        view.Get<GameRecordStateModel>().SetData("GameAgeKey", 15);
        bool asked = false;
        view.Get<RequestShowAchievementsSignal>().AddListener(() => asked = true);
        view.Get<RequestShowLeaderboardSignal>().AddListener(() => asked = true);

        GameObject root = new GameObject("GameCenter");
        root.SetActive(false);
        GameCenter centre = root.AddComponent<GameCenter>();
        centre.GameCenterIOS = Program.Add<CCButton>(root, "ios").gameObject;
        centre.GameCenterGP = Program.Add<CCButton>(root, "gp").gameObject;
        centre.LeaderBoardGP = Program.Add<CCButton>(root, "leaderboard").gameObject;
        centre.GameCenterIOS.GetComponent<CCButton>().ButtonID = GameButtonID.Profile_GameCenter;
        centre.GameCenterGP.GetComponent<CCButton>().ButtonID = GameButtonID.Profile_Achievement;
        centre.LeaderBoardGP.GetComponent<CCButton>().ButtonID = GameButtonID.Profile_GameCenter;
        root.SetActive(true);
        TestGame.Run(0.1f);

        Click(centre.GameCenterGP.GetComponent<CCButton>());
        TestGame.Run(0.1f);
        Assert.True(Open("Store_NoInternet"));
        UnityEngine.Object.FindObjectsOfType<AppModalView>().Single(v => v.name == "Store_NoInternet(Clone)").Close();
        Engine.Step(0.05f);
        Click(centre.LeaderBoardGP.GetComponent<CCButton>());
        TestGame.Run(0.1f);
        Assert.True(Open("Store_NoInternet"));
        Assert.False(asked);

        // Online and not signed in: a sign-in is tried and the no-service popup opens.
        view.Get<NetworkCheck>().Connected = true;
        Assert.Contains("sign-in unavailable", Logged(() => Click(centre.GameCenterGP.GetComponent<CCButton>())));
        TestGame.Run(0.1f);
        Assert.True(Open("NoSocialServicePopup"));
        Assert.False(asked);

        // Signed in: the fans go to the leaderboard, and the buttons show the service's pages.
        ((SocialService)view.Get<ISocialService>()).SignInAvailable = true;
        GameData.Instance.CharacterFans = 7;
        Assert.Contains("score 7 for leaderboard_prom_queen sent", Logged(() => view.Get<GameMainController>().ProcessAuthenticateGameCenter()));
        Click(centre.LeaderBoardGP.GetComponent<CCButton>());
        Assert.True(asked);
    }

    // Leaving a scene (not the cover page) in a later session with a ready transition ad
    // shows it, muted, and brings the sound back when it closes.
    [Fact]
    public void SceneSwitchShowsTheTransitionInterstitial()
    {
        GameContextView view = TestGame.Start(GameSceneID.Map);
        TestGame.TransitionPrefab();
        typeof(CCBehavior).GetField("m_SessionNumber", TestGame.Any).SetValue(null, 2);
        ((LocationManager)view.Get<ILocationManager>()).Ready = true;
        GameObject scene = new GameObject("SceneManager");
        scene.AddComponent<CCSceneBase>();
        TestGame.Run(0.2f);
        bool finished = false;
        view.Get<GameLoadLevelFinishedSignal>().AddListener(() => finished = true);

        string log = Logged(() =>
        {
            GameMainController.EnterScene(GameSceneID.Dress_Girl);
            for (int i = 0; i < 150 && !finished; i++)
                Engine.Step(1f / 30f);
        });

        Assert.True(finished);
        Assert.Contains("LocationManager: show SceneTransitions", log);
        Assert.True(CCSound.GetSoundEnable());
    }
}

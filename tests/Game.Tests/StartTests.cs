using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

// The start as the host runs it, and a scene switch from there.
public class StartTests
{
    /// <summary>
    /// Reset comes first so each test starts from the state it leaves, not from what an earlier
    /// test left in statics; the 2 seconds let start-up work finish before any assert.
    /// </summary>
    static GameContextView Open()
    {
        TestGame.Reset();
        GameContextView view = Program.OpenFirstScene();
        TestGame.Run(2f);
        return view;
    }

    [Fact]
    public void StartBindsTheSceneAndBeginsTheCoverPage()
    {
        StringWriter log = new StringWriter();
        TextWriter stdout = Console.Out;
        // Console output is captured so the command's log lines can be counted. The finally
        // restores it, so a failing start does not leave later tests writing into this writer.
        Console.SetOut(log);
        GameContextView view;
        try
        {
            view = Open();
            // The dispatch stays inside the capture so that a second run of the command would show
            // up in the log.
            view.context.injectionBinder.GetInstance<FirstSceneLoadedSignal>().Dispatch();
        }
        finally
        {
            Console.SetOut(stdout);
        }

        GameMainController main = GameMainController.Instance;
        Assert.Same(view.m_MainController, main);
        Assert.Same(view.context.injectionBinder.GetInstance<GameRecordStateModel>(), main.gameRecord);
        Assert.Same(GameData.Instance, main.gameData);
        Assert.Equal(1, CCBehavior.SessionNumber);
        Assert.Equal(GameSceneID.CoverPage, GameData.Instance.CurSceneID);
        Assert.NotNull(GameObject.Find("GameAgeGatePopup(Clone)"));
        // The first-scene commands are bound Once: the second dispatch runs nothing.
        Assert.Single(Regex.Matches(log.ToString(), "FirstSceneLoadedCommand"));

        // A singleton signal reaches a view's listener with its payload.
        view.context.injectionBinder.GetInstance<RewardedAdReadySignal>().Dispatch(true);
        Assert.True(GameSignal.Instance.IsRvReady);

        // Finger gestures reach the scenes' gesture signal while fingers are enabled.
        DragGesture heard = null;
        view.context.injectionBinder.GetInstance<DragGestureSignal>().AddListener(g => heard = g);
        FingerGestures fingers = main.GetComponent<FingerGestures>();
        // With fingers disabled, this Started drag must not reach the listener.
        main.SetFingerEnable(false);
        fingers.Drag(ContinuousGesturePhase.Started, Vector2.zero, Vector2.zero);
        Assert.Null(heard);
        main.SetFingerEnable(true);
        fingers.Drag(ContinuousGesturePhase.Updated, new Vector2(5f, 5f), new Vector2(3f, 0f));
        // The listener gets the delta move (3, 0), not the position (5, 5).
        Assert.Equal(3f, heard.DeltaMove.x);
    }

    [Fact]
    public void EnterSceneSwitchesThroughTheTransition()
    {
        GameContextView view = Open();
        TestGame.TransitionPrefab();
        bool finished = false;
        view.context.injectionBinder.GetInstance<GameLoadLevelFinishedSignal>().AddListener(() => finished = true);

        GameMainController.EnterScene(GameSceneID.Map);
        // This allows at most 150 steps of 1/30 s, five seconds of game time, and stops as soon as
        // the finished signal fires.
        for (int i = 0; i < 150 && !finished; i++)
            Engine.Step(1f / 30f);

        Assert.True(finished);
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Equal(GameSceneID.Map, GameData.Instance.CurSceneID);
        Assert.Equal(GameSceneID.CoverPage, GameData.Instance.lastSceneId);
        Assert.Equal(SceneStatus.Play, GameMainController.SceneStaus);
        // The old scene is gone; the context and its controllers stay.
        Assert.Null(GameObject.Find("SceneManager"));
        Assert.NotNull(GameMainController.Instance);
    }
}

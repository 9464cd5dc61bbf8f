/*
 * Builds a fresh game for tests the same way the host's start builds it, then offers helpers for
 * driving that game. Reset wipes the engine and the game's statics, and Start always calls it
 * before choosing the scene and building the context. The Part helpers fetch named children of a
 * prefab through Program.Part. TransitionPrefab uses them to wire the transition prefab's fields,
 * and Run advances the engine in fixed 0.05-second frames.
 */
using System.Reflection;
using TabTale.Zenmenia;
using TioSdk;
using UnityEngine;

// A fresh game joined as the start joins it (host's Program.BuildContext), standing in a given scene.
static class TestGame
{
    /// <summary>
    /// Covers both visibility and both instance and static members, so the reflection in Reset can
    /// reach private static fields.
    /// </summary>
    public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    public static GameContextView Start(GameSceneID scene)
    {
        Reset();
        // Set after Reset has nulled the singletons and before BuildContext, so the context is
        // built for this scene.
        GameData.Instance.CurSceneID = scene;

        GameContextView view = Program.BuildContext();
        view.gameObject.SetActive(true);
        // One 0.05-second frame lets the new objects run their first update before the test
        // inspects the view.
        Engine.Step(0.05f);
        return view;
    }

    // No objects, no saved data, no game statics: a fresh install.
    public static void Reset()
    {
        Engine.Reset();
        // The game's lazy singletons and statics outlive a scene; a fresh install has none.
        foreach (var pair in new[] {
            new { Type = typeof(GameData), Field = "_this" }, new { Type = typeof(StarData), Field = "instance" },
            new { Type = typeof(VideoData), Field = "_this" }, new { Type = typeof(PartyData), Field = "_this" },
            new { Type = typeof(SceneCountData), Field = "_this" }, new { Type = typeof(AdManager), Field = "s_Instance" },
            new { Type = typeof(SceneGoldPlayControl), Field = "_this" }, new { Type = typeof(MakeupData), Field = "s_Instance" },
            new { Type = typeof(DailySceneLockData), Field = "_this" }, new { Type = typeof(CCSound), Field = "_this" } })
            pair.Type.GetField(pair.Field, Any).SetValue(null, null);
        typeof(CCBehavior).GetField("m_SessionNumber", Any).SetValue(null, 0);
        typeof(CCBehavior).GetField("m_SecondsBefore", Any).SetValue(null, -1f);
        typeof(GameMainController).GetField("m_SceneStaus", Any).SetValue(null, SceneStatus.Play);
        RankTableData.UserLastIndex = -1;
        SceneLockManager.ClearShowTime();
        RankPopControl.ShowEnable = false;
        MiniStoreManager.MiniStoreType = CCStoreType.ItemMini;
        MiniStoreManager.MiniType = CCMiniStoreType.Normal;
        GameData.TestMode = false;
        GameMainController.sceneSwitchControl = null;
        CCDragButton.Clear();
        typeof(CCSound).GetField("m_SoundEnable", Any).SetValue(null, true);
        Program.CharacterPrefabs();
    }

    public static T Get<T>(this GameContextView view)
    {
        // Resolves T from the injection binder of the view's context.
        return view.context.injectionBinder.GetInstance<T>();
    }

    // A part of a prefab: outside the scene until the prefab is instantiated.
    public static GameObject Part(GameObject prefab, string name)
    {
        return Program.Part(prefab, name);
    }

    public static GameObject Part(Component prefab, string name)
    {
        return Part(prefab.gameObject, name);
    }

    public static T Part<T>(GameObject prefab, string name) where T : Component
    {
        // Adds a new T on every call, so asking twice for the same part attaches two components.
        return Part(prefab, name).AddComponent<T>();
    }

    // The transition prefab that GameMainController.EnterScene loads, with the parts it moves.
    public static SceneSwitchControl TransitionPrefab()
    {
        SceneSwitchControl transition = Resources.Load<SceneSwitchControl>("UI Scene Transition");
        GameObject prefab = transition.gameObject;
        foreach (string part in new[] { "m_LeftTrans", "m_RightTrans", "m_Logo", "m_Loading", "point" })
        {
            GameObject go = Part(prefab, part);
            // Only the "m_" fields are assigned, with m_Loading taking the GameObject and the
            // others its Transform; "point" is created only so the setting below can find it.
            if (part.StartsWith("m_"))
                Program.Set(transition, part, part == "m_Loading" ? (object)go : go.transform);
        }
        SceneSwitchUISetting setting = prefab.AddComponent<SceneSwitchUISetting>();
        setting.centerPoint = setting.leftPoint = setting.rightPoint = prefab.transform.Find("point").gameObject;
        // Empty arrays rather than null give the setting's UI lists nothing to iterate.
        setting.leftPatternUIs = setting.leftLineUIs = setting.rightPatternUIs = setting.rightLineUIs = new GameObject[0];
        return transition;
    }

    // Runs the engine's frames for the given time.
    public static void Run(float seconds)
    {
        // The time is rounded up to whole frames: Run(0.12f) steps at t = 0, 0.05 and 0.1, which
        // is three frames or 0.15 seconds, while Run(0) runs none.
        for (float t = 0f; t < seconds; t += 0.05f)
            Engine.Step(0.05f);
    }
}

using System.Reflection;
using TabTale.Zenmenia;
using TioSdk;
using UnityEngine;

// A fresh game joined as the start joins it (host's Program.BuildContext), standing in a given scene.
static class TestGame
{
    public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    public static GameContextView Start(GameSceneID scene)
    {
        Reset();
        GameData.Instance.CurSceneID = scene;

        GameContextView view = Program.BuildContext();
        view.gameObject.SetActive(true);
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
        CharacterPrefabs();
    }

    // The bride's and the groom's prefabs with the parts the game looks up: the control, the
    // animator, the bone root and the body with its skinned parts (the head with the face's blend
    // shapes); and the bride's hair prefabs, recoloured through procedural materials.
    static void CharacterPrefabs()
    {
        int shapes = 0;
        foreach (FaceMorphType type in System.Enum.GetValues(typeof(FaceMorphType)))
            shapes = Mathf.Max(shapes, type.GetMorphStartIndex() + type.GetItemCount());
        foreach (GameCharacterID id in new[] { GameCharacterID.Girl, GameCharacterID.Boy })
        {
            GameObject prefab = Resources.Load<GameObject>(id.GetPrefabsName());
            prefab.AddComponent<CCCharacterControl>();
            prefab.AddComponent<Animator>();
            Program.Set(Part<CCCharacterBoneControl>(prefab, "Bone"), "m_MainBone", Part(prefab, "Root"));
            CCCharacterBody body = prefab.AddComponent<CCCharacterBody>();
            body.m_bodyMeshRenderer = Skinned(body.Body = Part(prefab, "Body"), new Material(Shader.Find("CUSTOM/Toon/Basic")));
            body.m_HeadMeshRenderer = Skinned(body.Head = Part(prefab, "Head"), new Material(Shader.Find("CUSTOM/Toon/Basic")));
            body.m_HeadMeshRenderer.sharedMesh.blendShapeCount = shapes;
            body.m_EyeMeshRenderer = Skinned(body.Eye = Part(prefab, "Eye"), new Material(Shader.Find("CUSTOM/Toon/Basic")));
            body.m_EyelashMeshRenderer = Skinned(body.Eyelash = Part(prefab, "Eyelash"), new Material(Shader.Find("CUSTOM/Toon/Basic")));
            Skinned(body.EyeBlow = Part(prefab, "EyeBlow"), new Material(Shader.Find("CUSTOM/Toon/Basic")));
            body.m_ShotHeadPosition = body.Head.transform;
        }
        for (int i = 1; i <= 8; i++)
        {
            foreach (DressCategory hair in new[] { DressCategory.HairBack, DressCategory.HairFront })
            {
                string name = "dress/" + new CCDressItemData(DressType.Girl, hair, i, 1).GetDressItemName();
                Skinned(Resources.Load<GameObject>(name), Resources.Load<ProceduralMaterial>(name));
            }
        }
    }

    static SkinnedMeshRenderer Skinned(GameObject part, Material material)
    {
        SkinnedMeshRenderer renderer = part.AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = new Mesh();
        renderer.material = material;
        return renderer;
    }

    public static T Get<T>(this GameContextView view)
    {
        return view.context.injectionBinder.GetInstance<T>();
    }

    // A part of a prefab: outside the scene until the prefab is instantiated.
    public static GameObject Part(GameObject prefab, string name)
    {
        GameObject go = Resources.Load<GameObject>(prefab.name + "/" + name);
        go.transform.SetParent(prefab.transform, false);
        return go;
    }

    public static GameObject Part(Component prefab, string name)
    {
        return Part(prefab.gameObject, name);
    }

    public static T Part<T>(GameObject prefab, string name) where T : Component
    {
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
            if (part.StartsWith("m_"))
                Program.Set(transition, part, part == "m_Loading" ? (object)go : go.transform);
        }
        SceneSwitchUISetting setting = prefab.AddComponent<SceneSwitchUISetting>();
        setting.centerPoint = setting.leftPoint = setting.rightPoint = prefab.transform.Find("point").gameObject;
        setting.leftPatternUIs = setting.leftLineUIs = setting.rightPatternUIs = setting.rightLineUIs = new GameObject[0];
        return transition;
    }

    // Runs the engine's frames for the given time.
    public static void Run(float seconds)
    {
        for (float t = 0f; t < seconds; t += 0.05f)
            Engine.Step(0.05f);
    }
}

// The start: does the engine's part of opening the game. It builds the character prefabs that the
// scenes load and the objects that the first scene (the cover page) would hold, then runs frames
// until the cover page has begun.
using System;
using System.Reflection;
using UnityEngine;

public static class Program
{
    static int Main()
    {
        CharacterPrefabs();
        OpenFirstScene();
        for (int frame = 0; frame < 120; frame++)
            Engine.Step(1f / 30f);

        Debug.Log("Scene: " + Application.loadedLevelName + ", session " + CCBehavior.SessionNumber
            + ", age gate shown: " + (GameObject.Find("GameAgeGatePopup(Clone)") != null));
        return 0;
    }

    // Loads the cover page scene and builds what it holds; the first frame wakes it.
    public static GameContextView OpenFirstScene()
    {
        Application.LoadLevel(GameSceneID.CoverPage.GetSceneName());
        Engine.Step(0f);

        GameContextView contextView = BuildContext();

        // The cover page's own objects: its manager and the start button it animates.
        GameObject cover = new GameObject("SceneManager");
        cover.SetActive(false);
        GameCoverPageManager coverPage = cover.AddComponent<GameCoverPageManager>();
        Animation startButton = Add<Animation>(cover, "Btn_Start");
        startButton.gameObject.AddComponent<SceneNextButton>();
        Set(coverPage, "m_StartBtnAnim", startButton);

        contextView.gameObject.SetActive(true);
        cover.SetActive(true);
        return contextView;
    }

    // The objects every scene relies on: the context view with the controllers it binds, the UI
    // camera and canvas, the main camera. The context's root stays inactive until the caller wakes it.
    public static GameContextView BuildContext()
    {
        GameObject root = new GameObject("GameContext");
        root.SetActive(false);
        GameContextView contextView = root.AddComponent<GameContextView>();

        GameMainController main = Add<GameMainController>(root, "GameMainController");
        Set(main, "m_ScreenMask", Add<ScreenMaskControl>(main.gameObject, "ScreenMask"));
        Set(main, "m_FingerGestures", main.gameObject.AddComponent<FingerGestures>());
        Set(main, "m_Interstitial", main.gameObject.AddComponent<CCInterstitialControl>());
        main.gameObject.AddComponent<GameGestureBridge>();
        contextView.m_MainController = main;
        contextView.m_StoreData = Add<StoreData>(root, "StoreData");
        contextView.m_CharacterManager = Add<CCCharacterManager>(root, "CharacterManager");
        contextView.m_PluginManager = Add<GamePluginManager>(root, "PluginManager");
        Add<GameSignal>(root, "GameSignal");

        Camera uiCamera = Add<Camera>(root, "UICamera");
        uiCamera.orthographic = true;
        uiCamera.gameObject.tag = "UICamera";
        new GameObject("Canvas_UI").tag = "Canvas_UI";
        new GameObject("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        return contextView;
    }

    // Art and prefabs are not here: the bride's and the groom's prefabs are built with the parts
    // the game looks up (every scene, the cover page too, loads the bride): the control, the
    // animator, the bone root and the body with its skinned parts (the head with the face's blend
    // shapes, the eye and eyelash with the eye shapes); and the bride's hair prefabs, recoloured
    // through procedural materials.
    public static void CharacterPrefabs()
    {
        int shapes = 0;
        foreach (FaceMorphType type in Enum.GetValues(typeof(FaceMorphType)))
            shapes = Mathf.Max(shapes, type.GetMorphStartIndex() + type.GetItemCount());
        foreach (GameCharacterID id in new[] { GameCharacterID.Girl, GameCharacterID.Boy })
        {
            GameObject prefab = Resources.Load<GameObject>(id.GetPrefabsName());
            prefab.AddComponent<CCCharacterControl>();
            prefab.AddComponent<Animator>();
            Set(Part(prefab, "Bone").AddComponent<CCCharacterBoneControl>(), "m_MainBone", Part(prefab, "Root"));
            CCCharacterBody body = prefab.AddComponent<CCCharacterBody>();
            body.m_bodyMeshRenderer = Skinned(body.Body = Part(prefab, "Body"));
            body.m_HeadMeshRenderer = Skinned(body.Head = Part(prefab, "Head"));
            body.m_HeadMeshRenderer.sharedMesh.blendShapeCount = shapes;
            body.m_EyeMeshRenderer = Skinned(body.Eye = Part(prefab, "Eye"));
            body.m_EyelashMeshRenderer = Skinned(body.Eyelash = Part(prefab, "Eyelash"));
            body.m_EyeMeshRenderer.sharedMesh.blendShapeCount = body.m_EyelashMeshRenderer.sharedMesh.blendShapeCount = FaceMorphType.c_Eye.GetItemCount();
            Skinned(body.EyeBlow = Part(prefab, "EyeBlow"));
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

    // A skinned renderer with an empty mesh and the given material, or the toon one.
    static SkinnedMeshRenderer Skinned(GameObject part, Material material = null)
    {
        SkinnedMeshRenderer renderer = part.AddComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = new Mesh();
        renderer.material = material ?? new Material(Shader.Find("CUSTOM/Toon/Basic"));
        return renderer;
    }

    // A part of a prefab: outside the scene until the prefab is instantiated.
    public static GameObject Part(GameObject prefab, string name)
    {
        GameObject go = Resources.Load<GameObject>(prefab.name + "/" + name);
        go.transform.SetParent(prefab.transform, false);
        return go;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // What the scene file would fill in: a serialized field, maybe declared by a base class.
    public static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (Type type = target.GetType(); info == null; type = type.BaseType)
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        info.SetValue(target, value);
    }
}

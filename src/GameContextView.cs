using strange.extensions.context.impl;
using TabTale;
using UnityEngine;

/// <summary>
/// Root of the first scene: creates the game's context and binds the scene objects that views
/// inject. The scene fills the fields before this awakes.
/// </summary>
public class GameContextView : ContextView
{
    public GameMainController m_MainController;
    public StoreData m_StoreData;
    public CCCharacterManager m_CharacterManager;
    public GamePluginManager m_PluginManager;

    void Awake()
    {
        GameContext gameContext = new GameContext(this);
        gameContext.injectionBinder.Bind<GameMainController>().ToValue(m_MainController);
        gameContext.injectionBinder.Bind<StoreData>().ToValue(m_StoreData);
        gameContext.injectionBinder.Bind<CCCharacterManager>().ToValue(m_CharacterManager);
        gameContext.injectionBinder.Bind<GamePluginManager>().ToValue(m_PluginManager);
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // The framework reports the first scene as loaded once the context runs.
        context.injectionBinder.GetInstance<FirstSceneLoadedSignal>().Dispatch();
    }
}

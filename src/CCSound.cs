/*
 * Wraps a TabTale SoundManager behind static calls and also plays sounds directly on AudioSource
 * components of individual GameObjects. Each static method resolves a GameAudioType or scene to a
 * name through GameAudioData. It then either hands a one-item list to the manager on the Music or
 * Main layer, or loads a clip from Resources onto a GameObject. GameObjects started through Play
 * are recorded in m_SoundList so pause, resume and stop can reach them later, and entries for
 * destroyed objects are pruned before each such pass. A static enable flag gates background music
 * and GameObject playback; turning it off mutes every manager layer and stops the recorded
 * GameObjects.
 */
using UnityEngine;
using TabTale;
using System.Collections.Generic;


public class CCSound
{


    /// <summary>
    /// Single lazily created instance; every static method reaches the manager and the GameObject
    /// list through Instance.
    /// </summary>
    private static CCSound _this;
    public SoundManager m_SoundManager;
    /// <summary>
    /// Starts true and is changed only by SetSoundEnable.
    /// </summary>
    private static bool m_SoundEnable = true;



    /// <summary>
    /// A GameObject is added again on every Play call, so it can appear several times until the
    /// list is cleared.
    /// </summary>
    public List<GameObject> m_SoundList;

    public  CCSound()
    {
        m_SoundList = new List<GameObject>();
    }

    private static CCSound Instance
    {
        get
        {
            // Created on first access; the SoundManager is fetched once here and kept for the life
            // of the instance.
            if (_this == null)
            {
                _this = new CCSound();
                _this.m_SoundManager = CCTool.GetInstance<TabTale.SoundManager>();
            }
            return _this;
        }
    }

    /// <summary>
    /// Holds the last name passed to PlayBgMusic, even one requested while sound was disabled.
    /// </summary>
    public string bgMusic = string.Empty;



    //Game Sence Music
    public static void PlayBgMusic(GameSceneID ID)
    {
        string musicName = GameAudioData.Instance.GetBgName(ID);
        PlayBgMusic(musicName);
    }


    public static void PlayBgMusic(GameAudioType Type)
    {
        string musicName = GameAudioData.Instance.GetAudioName((Type));
        PlayBgMusic(musicName);
    }

    public static void PlayBgMusic(string  musicName)
    {

        // Stored before the enable check, so the requested track is remembered while sound is off.
        Instance.bgMusic = musicName;

        if (!m_SoundEnable)
        {
            return;
        }

        // Stopping the Music layer first makes the new track replace the previous one instead of
        // overlapping it.
        Instance.m_SoundManager.StopSoundLayer(SoundLayer.Music);

        List<string> musicList = new List<string>() { musicName };

        Instance.m_SoundManager.PlaySound(musicList, SoundLayer.Music, true);


    }

    public static bool IsLayerMuted(SoundLayer layer)
    {
        return Instance.m_SoundManager.IsLayerMuted(layer);

    }

    public static void StopBgMusic()
    {

        Instance.m_SoundManager.StopSoundLayer(SoundLayer.Music);

    }

    public static void PauseBgMusic()
    {

        Instance.m_SoundManager.PauseSoundLayer(SoundLayer.Music);


    }

    public static void ResumBgMusic()
    {

        Instance.m_SoundManager.UnPauseSoundLayer(SoundLayer.Music);

    }

    /// <summary>
    /// Pauses the manager layers and also each recorded GameObject AudioSource, because those are
    /// not played through the manager.
    /// </summary>
    public static void PauseSound()
    {
        Instance.m_SoundManager.PauseAllLayers();
        Instance.PauseGameobjectSound(); 
    }

    public static void UnPauseSound()
    {
        Instance.m_SoundManager.UnPauseAllLayers();
        Instance.UnPauseGameobjectSound(); 
    }


    public static void PauseGameObjectSound()
    {
        Instance.PauseGameobjectSound();
    }

    public static void UnPauseGameObjectSound()
    {
        Instance.UnPauseGameobjectSound();
    }
    //MainSound
    public static void Play(GameAudioType Type)
    {
        string musicName = GameAudioData.Instance.GetAudioName((Type));
        Play(musicName);
    }

    /// <summary>
    /// The name goes to the manager on the Main layer; timeToPlay is passed through unchanged.
    /// </summary>
    public static void PlayTimedSound(GameAudioType Type, float timeToPlay)
    {
        string musicName = GameAudioData.Instance.GetAudioName((Type));
        List<string> musicList = new List<string>() { musicName };
        Instance.m_SoundManager.PlayTimedSound(musicList, SoundLayer.Main, timeToPlay);
    }

    /// <summary>
    /// Unlike the GameObject overloads, this does not check the enable flag.
    /// </summary>
    public static void Play(string musicName)
    {

        List<string> musicList = new List<string>() { musicName };

        Instance.m_SoundManager.PlaySound(musicList, SoundLayer.Main, false);

    }
    public static void SetSoundEnable(bool enable)
    {

        if(Instance == null || Instance.m_SoundManager == null)
        {
            return;
        }
        if (enable)
        {
            Instance.m_SoundManager.UnMuteAllLayers(true);
        }
        else
        {
            Instance.m_SoundManager.MuteAllLayers();
        } 
        // When disabling, GameObject sources are stopped and their clips unloaded, because they
        // are not played through the manager layers.
        if (!enable)
        {
            Instance.StopGameObjectSound();
        }
        m_SoundEnable = enable;  
    }

    public static bool GetSoundEnable()
    {
        return m_SoundEnable;
    }


    //GameObjectSound
    public static void Play(GameObject pGameObject,GameAudioType pTargetType,bool pIsLoop = false)
    {

        string musicName = GameAudioData.Instance.GetAudioName((pTargetType));
        Play(pGameObject, musicName ,pIsLoop);
    }

    public static void Play(GameObject pGameObject,string pAudioName, bool pIsLoop = false)
    {
        // An unmapped GameAudioType resolves to an empty name, so for such a type this call does
        // nothing.
        if (pAudioName == string.Empty)
        {
            return;
        }


        if (!GetSoundEnable())
        {
            return;
        }

        // Clips sit under a Sounds folder inside Resources; for example the name 1.03 loads the
        // path Sounds/1.03.
        pAudioName = "Sounds/" + pAudioName;

        AudioSource audio = pGameObject.GetComponent<AudioSource>();
        if (audio == null)
        {
            audio = pGameObject.AddComponent<AudioSource>();
        }

        // If no clip exists at that path the method returns silently, but an AudioSource added
        // just above stays on the object.
        AudioClip clip = Resources.Load(pAudioName, typeof(AudioClip)) as AudioClip;
        if (clip == null)
        {
            return;

        }

        // When the same clip is already assigned and looping, the call returns without restarting
        // it.
        if (audio.clip != null && audio.clip.name == clip.name)
        {
      

            if (audio.loop)
            {
                return;
            }
            else
            {
                if (audio.loop)
                {
                    audio.loop = false;
                }
                else
                {
                    audio.loop = true;

                    if (!audio.isPlaying)
                    {
                        audio.Play();
                    }
                }
            }

        }

        // The previous clip is unloaded before the new one is assigned.
        if (audio.clip != null )
        {

            Resources.UnloadAsset(audio.clip);
            audio.clip = null;
        }

      


        audio.loop = pIsLoop;
        audio.clip = clip;
        audio.Play();

        // Recording the object lets pause, resume and stop reach it; the list is then pruned of
        // destroyed objects.
        Instance.m_SoundList.Add(pGameObject);

        Instance.CheckGameObjectSound();

    }

    /// <summary>
    /// Replays whatever clip the existing AudioSource already holds; if there is no AudioSource
    /// nothing happens and none is added.
    /// </summary>
    public static void Play(GameObject pGameObject, bool  pIsLoop = false)
    {

        if (!GetSoundEnable())
        {
            return;

        }

        AudioSource audio = pGameObject.GetComponent<AudioSource>();
        if (audio == null)
        {
            return;
        }
        audio.loop = pIsLoop;
        audio.Play();
        Instance.m_SoundList.Add(pGameObject);
        Instance.CheckGameObjectSound();
    }

    /// <summary>
    /// Unloads and clears the clip instead of calling AudioSource.Stop, and Remove takes out only
    /// the first matching entry.
    /// </summary>
    public static void Stop(GameObject pGameObject)
    {

        AudioSource audio = pGameObject.GetComponent<AudioSource>();
        if (audio != null)
        {
            Resources.UnloadAsset(audio.clip);
            audio.clip = null;

            Instance.m_SoundList.Remove(pGameObject);

        }
    }

    public void  StopGameObjectSound()
    {

        // Iterates over a copy because Stop removes entries from m_SoundList during the loop.
        CheckGameObjectSound();

        List<GameObject> pList = new List<GameObject>(m_SoundList);
        int pLength = pList.Count;

        for (int i = 0; i < pLength; i++)
        {
            GameObject pGame = pList[i];
            if (pGame != null)
            {
                Stop(pGame);
            }

        }

        // Clearing afterwards drops any duplicate entries that Stop left behind.
        m_SoundList.Clear();

    }


    /// <summary>
    /// Rebuilds the list from entries that are not null; Unity's equality treats destroyed
    /// GameObjects as null, so those are dropped as well.
    /// </summary>
    public  void CheckGameObjectSound()
    {
        List <GameObject> tempList = new List<GameObject>();
        foreach (GameObject pGame in m_SoundList)
        {
            if(pGame != null)
            {
                tempList.Add(pGame);

            }
        }

        m_SoundList.Clear();
        m_SoundList = tempList;

    }

    public void PauseGameobjectSound()
    {

        // Pruning first ensures every entry in the loop refers to a live GameObject before
        // GetComponent is called on it.
        CheckGameObjectSound();

        int pLength = m_SoundList.Count;
        for(int i = 0; i < pLength;i ++)
        {
            GameObject pGame = m_SoundList[i];

            AudioSource audio = pGame.GetComponent<AudioSource>();
            if (audio != null)
            {
                audio.Pause();
            }

        }
    }

    public void UnPauseGameobjectSound()
    {
        // Same pruning as in the pause pass, so UnPause only touches live objects.
        CheckGameObjectSound();
        int pLength = m_SoundList.Count;
        for (int i = 0; i < pLength; i++)
        {
            GameObject pGame = m_SoundList[i];

            AudioSource audio = pGame.GetComponent<AudioSource>();
            if (audio != null)
            {
                audio.UnPause();

            }
        }
    }
}

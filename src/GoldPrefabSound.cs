/*
 * Plays the gold-flying sound once, when the object it sits on starts.
 */
using UnityEngine;

public class GoldPrefabSound : MonoBehaviour {

    void Start () {
        CCSound.Play(GameAudioType.Contest_GoldFlyToTarget);
    }
}

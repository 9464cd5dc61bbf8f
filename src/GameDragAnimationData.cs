/*
 * An empty MonoBehaviour; its Start and Update methods do nothing.
 */
using UnityEngine;

public class GameDragAnimationData : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
}

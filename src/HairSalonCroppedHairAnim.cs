/*
 * When the put-down-hair signal carries an index equal to m_SelfIndex, this view animates four
 * child hair pieces in turn. Each piece slides to m_TargetY and rotates to (-90, m_Rotation, 0)
 * over m_Duration. After 0.3 s it is destroyed, so a duration longer than that is cut short. The
 * pieces come from the hierarchy collected in Start.
 */
using UnityEngine;
using TabTale;
using System.Collections;
using System.Collections.Generic;

public class HairSalonCroppedHairAnim : GameView
{
    [SerializeField]
    private bool m_CanPlay;
    [SerializeField]
    private float m_TargetY;
    [SerializeField]
    private float m_Duration;
    [SerializeField]
    private float m_Rotation;
    [SerializeField]
    private int m_SelfIndex;

    private Transform[] hairs;
    private float waitTime = 0.3f;

    [Inject]
    public HairSalonPutdownHairSignal putDownHairSignal { get; set; }

    protected override void Start()
    {
        base.Start();
        // GetComponentsInChildren includes this transform at index 0, so the coroutine uses
        // entries 1 through 4, which requires at least four descendants in hierarchy order.
        hairs = GetComponentsInChildren<Transform>();
    }

    protected override void OnRegister()
    {
        base.OnRegister();
        // Listening is tied to register/unregister, so an unregistered view ignores later signals.
        putDownHairSignal.AddListener(Play);
    }

    protected override void OnUnRegister()
    {
        putDownHairSignal.RemoveListener(Play);
        base.OnUnRegister();
    }

    private void Play(int index)
    {
        if (index == m_SelfIndex)
            StartCoroutine(PlayHairAnim());
    }

    private IEnumerator PlayHairAnim()
    {
        // Starting at 1 skips the root transform.
        int i = 1;
        CCAction.MoveLocalY(hairs[i].gameObject, m_TargetY, m_Duration, LeanTweenType.linear);
        LeanTween.rotateLocal(hairs[i].gameObject, new Vector3(-90, m_Rotation, 0), m_Duration);
        yield return new WaitForSeconds(waitTime);
        Destroy(hairs[i].gameObject);

        ++i;
        CCAction.MoveLocalY(hairs[i].gameObject, m_TargetY, m_Duration, LeanTweenType.linear);
        LeanTween.rotateLocal(hairs[i].gameObject, new Vector3(-90, m_Rotation, 0), m_Duration);
        yield return new WaitForSeconds(waitTime);
        Destroy(hairs[i].gameObject);

        ++i;
        CCAction.MoveLocalY(hairs[i].gameObject, m_TargetY, m_Duration, LeanTweenType.linear);
        LeanTween.rotateLocal(hairs[i].gameObject, new Vector3(-90, m_Rotation, 0), m_Duration);
        yield return new WaitForSeconds(waitTime);
        Destroy(hairs[i].gameObject);

        ++i;
        CCAction.MoveLocalY(hairs[i].gameObject, m_TargetY, m_Duration, LeanTweenType.linear);
        LeanTween.rotateLocal(hairs[i].gameObject, new Vector3(-90, m_Rotation, 0), m_Duration);
        yield return new WaitForSeconds(waitTime);
        Destroy(hairs[i].gameObject);
    }
}

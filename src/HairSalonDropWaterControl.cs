/*
 * Drips one water drop image on a timer. While idle it counts frame time up to hzTime, then tweens
 * the image from its anchor down 300 units in 0.3 seconds, hides it and starts counting again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 水滴滴落控制
/// </summary>
public class HairSalonDropWaterControl : MonoBehaviour
{
    public Image img;
    public RectTransform imgRect;
    public float hzTime; //时间间隔

    private float hasTime = 0;
    private bool running = false;

    private void Awake()
    {
        Color c = Color.white;
        c.a = 0;
        img.color = c;
    }

    private void Update()
    {
        // Time only accumulates while no drop is falling, so the interval is measured from the end
        // of the previous drop.
        if (!running) //没有在跑

        {
            hasTime += Time.deltaTime;
            if (hasTime >= hzTime) //才可以播动画
            {
                beginRun();
            }
        }
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
        // Disabling this object cancels its tweens and also destroys it.
        DestroyObject(gameObject);
    }

    public void beginRun()
    {
        imgRect.anchoredPosition = Vector2.zero;
        img.color = Color.white;
        LeanTween.move(imgRect, new Vector3(0, -300, 0), 0.3f).setOnComplete(runEnd);
        running = true;
    }

    private void runEnd()
    {
        Color c = Color.white;
        c.a = 0;
        img.color = c;
        running = false;
        hasTime = 0;
    }
}

/*
 * Base for salon drag items: it holds idle and drag sprites, the Trigger rect that subclasses test
 * positions against, and a serialized drag switch. Awake records the image's starting sprite as
 * baseSp.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
public class HairSalonBaseItem : CCDragButton
{
    public Image baseImg;
    public Sprite baseSp;
    public Sprite dragSp;
    public RectTransform Trigger;
    protected float dragRoatationZ;
    protected bool m_Finished;

    [Inject]
    public HairSalonSwitchAnimationSignal switchAnimation { get; set; }

    [SerializeField]
    protected bool m_EnableDrag = true;
    public bool enableDrag
    {
        get{ return m_EnableDrag; }
        set { m_EnableDrag = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        baseSp = baseImg.sprite;
    }
}

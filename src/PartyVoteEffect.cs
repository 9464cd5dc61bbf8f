/*
 * Shows a short floating reaction label at a pressed vote button, picking one of two positive
 * prefabs at random or the negative one. Each label tweens vertically by offset_y and destroys
 * itself when the tween ends.
 */
using UnityEngine;

public class PartyVoteEffect : MonoBehaviour
{
    [SerializeField]
    private float offset_y; //刷新的偏移量

    public static PartyVoteEffect CreateGood(Transform root)
    {
        var name = !CCRandom.Bool ? "vote/PartyVoteItem_wow" : "vote/PartyVoteItem_cool";
        // Parented to the button's parent, so the label survives the button destroying itself.
        var item = CCLoad.Load<PartyVoteEffect>(name, root.parent);
        item.transform.position = root.position;
        return item;
    }

    public static PartyVoteEffect CreateBad(Transform root)
    {
        var item = CCLoad.Load<PartyVoteEffect>("vote/PartyVoteItem_bad", root.parent);
        item.transform.position = root.position;
        return item;
    }

    void Start()
    {
        var target = transform.localPosition.y + offset_y;
        // Upward offsets ease out over 0.5 s; any other offset uses LeanTween's default ease over
        // 0.4 s.
        if (offset_y > 0)
        {
            LeanTween.moveLocalY(gameObject, target, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
        else
        {
            LeanTween.moveLocalY(gameObject, target, 0.4f).setOnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
        
    }
}

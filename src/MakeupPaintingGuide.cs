/*
 * Switches the painting guide's two markers for a painting guide type: Forehead shows only Top,
 * Face shows only Down, and Both shows both. Other values leave them unchanged.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;

public class MakeupPaintingGuide : MonoBehaviour 
{
    [SerializeField]
    private GameObject Top;

    [SerializeField]
    private GameObject Down;

    public void SetGuideType(MakeupPatingType type)
    {
        switch (type)
        {
            case MakeupPatingType.Forehead:
                Top.SetActive(true);
                Down.SetActive(false);
                break;
            case MakeupPatingType.Face:
                Top.SetActive(false);
                Down.SetActive(true);
                break;
            case MakeupPatingType.Both:
                Top.SetActive(true);
                Down.SetActive(true);
                break;
        }
    }
}

/*
 * Marks a checklist entry object with the item ID it stands for.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameCheckListItem : MonoBehaviour
    {
        public GameItemID ItemID;
    }
}

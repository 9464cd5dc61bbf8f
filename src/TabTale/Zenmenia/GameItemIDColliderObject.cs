/*
 * Component holding an item ID and a child ID for the object it is attached to; Start does
 * nothing.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameItemIDColliderObject : MonoBehaviour
    {
        public GameItemID m_GameItemID;
        public GameItemChildID m_ChildID;

        void Start()
        {

        }
    }
}

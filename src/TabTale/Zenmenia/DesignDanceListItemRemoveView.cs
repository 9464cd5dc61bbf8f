/*
 * Clears one dance-list slot when tapped: a click sends this view's index with a null texture over
 * setDanceItemListItemDataSignal, which makes the matching list item empty itself, and then asks
 * for the design-over check. Pressing enlarges the button to 1.1 scale and releasing restores it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale.CCLogin.Common;

namespace TabTale.Zenmenia
{
    public class DesignDanceListItemRemoveView : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Slot to clear; it must equal the targetIndex of the list item this button belongs to.
        /// </summary>
        public int targetIndex;

        [Inject]
        public SoundManager soundManager { get; set; }

        private PartyData gameData { get { return PartyData.Instance; } }

        protected override void OnRegister()
        {
            base.OnRegister();
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();
        }

        #region Interface

        public void OnPointerClick(PointerEventData eventData)
        {
            CCSound.Play(GameAudioType.Button_Normal);
            // The null texture is what makes the receiving slot store -1 and hide its image and
            // effects.
            gameData.setDanceItemListItemDataSignal.Dispatch(targetIndex, null);
            gameData.checkDesignDanceOverSignal.Dispatch();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            CCSound.Play(GameAudioType.Button_Normal);
            transform.localScale = Vector3.one * 1.1f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            transform.localScale = Vector3.one ;
        }
        #endregion

    }
}

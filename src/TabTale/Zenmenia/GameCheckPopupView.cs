/*
 * Popup that scores the current scene's checklist. On Init it finds every GameCheckListItem
 * beneath it and hides the image of each unfinished item. It then fills a progress bar and a
 * percentage label with the finished share.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    [RequireComponent(typeof(AppModalView))]
    public class GameCheckPopupView : CCPopupView
    {
        private float procress = 0;
        private float procressNum;

        public Text ProcressText;

        public Image ProcressImage;

        protected override void Init()
        {
            base.Init();

            GameCheckListItem[] items = transform.GetComponentsInChildren<GameCheckListItem>();
            // With no items the bar and label keep their prefab values, and the division by the
            // item count is never reached.
            if (items.Length == 0) { return; }

            procressNum = 1 / (float)items.Length;
            for (int i = 0; i < items.Length; i++)
            {
                SetItem(items[i]);
            }

            ProcressImage.fillAmount = procress;
            // Rounding back to a whole item count removes float drift before scaling; e.g. 2 of 3
            // done gives 200/3 = 66.67, raised to 67%.
            ProcressText.text = Mathf.CeilToInt(Mathf.RoundToInt(procress * items.Length) * 100f / items.Length) + "%";
        }

        private void SetItem(GameCheckListItem pItem)
        {
            bool isDone = m_MainCtrl.gameData.GetCurSceneItemFinish(pItem.ItemID);
            if (!isDone)
            {
                pItem.transform.GetComponent<Image>().enabled = false;
                return;
            }

            procress += procressNum;
        }
    }
}

// Stand-in for Unity's UI Image: holds its sprite and fill amount.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private float m_FillAmount = 1f;

		public Sprite sprite;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		// The sprite's pixel size (sprites here have Unity's default 100 pixels per unit, as the canvas).
		public override void SetNativeSize()
		{
			if (sprite != null)
				rectTransform.sizeDelta = sprite.rect.size;
		}
	}
}

// Stand-in for Unity's UI Graphic and MaskableGraphic: colour, material and raycast flag, drawn nowhere.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultMaterial;

		private Material m_Material;

		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		// Unity hands out the shared default UI material when none is set.
		public Material material
		{
			get
			{
				if (m_Material != null)
					return m_Material;
				if (s_DefaultMaterial == null)
					s_DefaultMaterial = new Material((Shader)null);
				return s_DefaultMaterial;
			}
			set { m_Material = value; }
		}

		public virtual void SetNativeSize() { }

		// Fades the rendered alpha, which is not kept here; color stays as set.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The nails of the nail hand: the objects worn on each nail (shape, rings, accessories) and the
/// polish and pattern painted on each nail's shape.
/// </summary>
public class CCNailControl : MonoBehaviour
{
	private List<NailItemTag> m_Items = new List<NailItemTag>();

	// Renderer of each nail's shape, which polish and pattern are painted on.
	private Dictionary<int, Renderer> m_PaintDict = new Dictionary<int, Renderer>();

	// Texture index per nail, so a new shape gets the paint of the old one.
	private Dictionary<int, int> m_Polish = new Dictionary<int, int>();
	private Dictionary<int, int> m_Pattern = new Dictionary<int, int>();

	public void AddItem(NailItemTag item)
	{
		m_Items.Add(item);
	}

	public void RemoveItem(NailCategory category, int nail)
	{
		NailItemTag item = GetItem(category, nail);
		if (item != null)
		{
			m_Items.Remove(item);
			Destroy(item.gameObject);
		}
	}

	private NailItemTag GetItem(NailCategory category, int nail)
	{
		foreach (NailItemTag item in m_Items)
		{
			if (item.category == category && item.nail == nail)
			{
				return item;
			}
		}
		return null;
	}

	public void RemovePattern(int nail)
	{
		SetPaint(m_Pattern, "_DetailTex", NailCategory.Pattern, nail, 0);
	}

	/// <summary>
	/// Collects the shape renderers once the shapes are on.
	/// </summary>
	public void InitPaintDict()
	{
		m_PaintDict.Clear();
		foreach (NailItemTag item in m_Items)
		{
			if (item.category == NailCategory.Shape)
			{
				m_PaintDict[item.nail] = item.GetComponentInChildren<Renderer>();
			}
		}
	}

	/// <summary>
	/// Puts an item on a nail (1..5); texture index 0 takes the category off that nail.
	/// </summary>
	public void SetItem(NailItemData data, int nail)
	{
		switch (data.category)
		{
			case NailCategory.Polish:
				SetPaint(m_Polish, "_MainTex", data.category, nail, data.texture_index);
				break;
			case NailCategory.Pattern:
				SetPaint(m_Pattern, "_DetailTex", data.category, nail, data.texture_index);
				break;
			default:
				RemoveItem(data.category, nail);
				if (data.texture_index > 0)
				{
					NailItemTag item = NailItemTag.CreateItemTag(data.category, nail, data.texture_index, transform);
					GetComponentInParent<CCCharacterDress>().BindDress(item.gameObject);
					AddItem(item);
				}
				if (data.category == NailCategory.Shape)
				{
					InitPaintDict();
					SetPaint(m_Polish, "_MainTex", NailCategory.Polish, nail, GetIndex(m_Polish, nail));
					SetPaint(m_Pattern, "_DetailTex", NailCategory.Pattern, nail, GetIndex(m_Pattern, nail));
				}
				break;
		}
	}

	private static int GetIndex(Dictionary<int, int> paint, int nail)
	{
		int index;
		paint.TryGetValue(nail, out index);
		return index;
	}

	private void SetPaint(Dictionary<int, int> paint, string property, NailCategory category, int nail, int textureIndex)
	{
		paint[nail] = textureIndex;
		Renderer renderer;
		if (!m_PaintDict.TryGetValue(nail, out renderer) || renderer == null)
		{
			return;
		}
		Texture2D texture = null;
		if (textureIndex > 0)
		{
			texture = Resources.Load<Texture2D>(string.Format("Nail/{0}/nail_{1}_{2:D3}", category, category.ToString().ToLower(), textureIndex));
		}
		renderer.material.SetTexture(property, texture);
	}
}

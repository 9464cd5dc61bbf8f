using UnityEngine;

/// <summary>
/// Marks an object worn on a nail: a shape, a ring or an accessory. Nails are 1..5; rings and
/// accessories have a second slot per nail at nail + 5.
/// </summary>
public class NailItemTag : MonoBehaviour
{
	public NailCategory category;
	public int nail;
	public int textureIndex;

	/// <summary>
	/// Loads "Nail/Shape/nail_shape_001_1" (shape 1 on nail 1) and the like.
	/// </summary>
	public static NailItemTag CreateItemTag(NailCategory category, int nail, int textureIndex, Transform parent)
	{
		string name = string.Format("nail_{0}_{1:D3}_{2}", category.ToString().ToLower(), textureIndex, nail);
		GameObject item = CCLoad.LoadGameObject("Nail/" + category + "/" + name, parent, true);
		NailItemTag tag = item.GetComponent<NailItemTag>();
		if (tag == null)
		{
			tag = item.AddComponent<NailItemTag>();
		}
		tag.category = category;
		tag.nail = nail;
		tag.textureIndex = textureIndex;
		return tag;
	}
}

/// <summary>
/// One nail salon item: its category and texture index (0 takes the category off the nail).
/// </summary>
public class NailItemData
{
	public NailCategory category;
	public int texture_index;
	public string key;

	public NailItemData(NailCategory category, int textureIndex)
	{
		this.category = category;
		texture_index = textureIndex;
		key = GetKey(textureIndex);
	}

	/// <summary>
	/// "nail_polish_003" for index 3 of the polish.
	/// </summary>
	public string GetKey(int index)
	{
		return string.Format("nail_{0}_{1:D3}", category.ToString().ToLower(), index);
	}
}

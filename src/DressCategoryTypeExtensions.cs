/*
 * Static extensions that map a dress category and scene type to fixed values: colour counts,
 * accessory grouping, lists of paired categories, rate values, icon sprite paths, grid layouts and
 * lock flags. Each method is a pure lookup with no shared state, so results depend only on the
 * arguments. GetRate relies on IsAcessory to fold Earrings and Necklace into the combined Acessory
 * value before its switch.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DressCategoryTypeExtensions
{
    
    /// <summary>
    /// The scene argument is not read; Body gets one colour and every other category four, e.g.
    /// Suit in either scene returns 4.
    /// </summary>
    public static int GetColorCount(this DressType scene, DressCategory category)
    {
        if (category == DressCategory.Body)
        {
			return 1;
        }
		return 4;
    }

    /// <summary>
    /// Only Earrings and Necklace return true; the combined Acessory value itself returns false.
    /// </summary>
    public static bool IsAcessory(this DressCategory _type)
    {
        switch (_type)
        {
            case DressCategory.Earrings:
            case DressCategory.Necklace:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns a new list that starts with the category itself, followed by the categories the code
    /// pairs with it. For example, Top gives [Top, Dress, Swimwear] and Stocking gives [Stocking,
    /// Swimwear], while categories without a branch return only themselves. The pairing is not
    /// symmetric: Dress lists Sleeve, but Sleeve's list holds only Sleeve.
    /// </summary>
    public static List<DressCategory> GetSlotList(this DressCategory _type)
    {
        List<DressCategory> list = new List<DressCategory>();
        list.Add(_type);
        if (_type == DressCategory.Dress)
        {
            list.Add(DressCategory.Top);
            list.Add(DressCategory.Bottom);
            list.Add(DressCategory.Corsage);
			list.Add(DressCategory.Belt);
			list.Add(DressCategory.Sleeve);
            list.Add(DressCategory.Swimwear);
        }
        if (_type == DressCategory.Top)
        {
            list.Add(DressCategory.Dress);
            list.Add(DressCategory.Swimwear);
        }
        if (_type == DressCategory.Bottom)
        {
            list.Add(DressCategory.Dress);
            list.Add(DressCategory.Swimwear);
        }
        if (_type == DressCategory.Swimwear)
        {
            list.Add(DressCategory.Dress);
            list.Add(DressCategory.Top);
            list.Add(DressCategory.Bottom);
            list.Add(DressCategory.Stocking);
        }
        if (_type == DressCategory.Stocking)
        {
            list.Add(DressCategory.Swimwear);
        }
        return list;
    }


    /// <summary>
    /// Accessory parts become Acessory, which has no case below, so they stay at 0. Example: Dress
    /// gives 0.08, Shoes gives 0.04, Earrings gives 0, and an unlisted category such as Veil also
    /// gives 0.
    /// </summary>
    public static float GetRate(this DressCategory _type)
    {
        if (_type.IsAcessory())
        {
            _type = DressCategory.Acessory;
        }
        float _rate = 0f;
        switch (_type)
        {
            case DressCategory.Dress:
                _rate = 0.08f;
                break;
            case DressCategory.Top:
            case DressCategory.Bottom:
            case DressCategory.Shoes:
            case DressCategory.Stocking:
            case DressCategory.Swimwear:
                _rate = 0.04f;
                break;
        }
        return _rate;
    }

    /// <summary>
    /// Returns an icon resource path chosen by scene and category. Unmatched pairs, including any
    /// scene other than Boy or Girl, return the literal text "null" rather than a null reference,
    /// so a null check will not catch them.
    /// </summary>
    public static string GetSpriteName_Normal(this DressCategory category,DressType _Scenetype)
    {
		if(_Scenetype == DressType.Boy)
		{
			switch(category)
			{
				case DressCategory.Shoes:return "bridgeroom_category/shoes";
				case DressCategory.Hair:return "bridgeroom_category/hair";
				case DressCategory.Body:return "bridgeroom_category/skin";
				case DressCategory.Suit:return "bridgeroom_category/suit";
				case DressCategory.Tie:return "bridgeroom_category/tie";
			}
		}

        if (_Scenetype == DressType.Girl)
        {

            switch (category)
            {
				case DressCategory.Dress:return "bride_category/dress";
				case DressCategory.Acessory:return "bride_category/Accessory";
				case DressCategory.Shoes:return "bride_category/shoes";
				case DressCategory.Bottom:return "bride_category/skirts";
				case DressCategory.Top:return "bride_category/top";
            }
        }
        return "null";
    }

    /// <summary>
    /// Boy paths are listed with an _s suffix, while Girl paths reuse the normal name plus _xz,
    /// e.g. Top gives bride_category/top_xz. An unmatched Girl category yields "null_xz", not
    /// "null".
    /// </summary>
    public static string GetSpriteName_Selected(this DressCategory category,DressType _Scenetype)
    {
		if(_Scenetype == DressType.Boy)
		{
			switch(category)
			{
				case DressCategory.Shoes:return "bridgeroom_category/shoes_s";
				case DressCategory.Hair:return "bridgeroom_category/hair_s";
				case DressCategory.Body:return "bridgeroom_category/skin_s";
				case DressCategory.Suit:return "bridgeroom_category/suit_s";
				case DressCategory.Tie:return "bridgeroom_category/tie_s";
			}
		}
		if(_Scenetype == DressType.Girl)
		{
			return category.GetSpriteName_Normal(_Scenetype)+"_xz";
		}
		return "null";
    }

    /// <summary>
    /// Every case uses zero padding and sets the cell size and spacing for the category's item
    /// grid. Shoes is the only category that also depends on the scene; for a scene other than Girl
    /// or Boy, its fields keep whatever a new GridInfo starts with. Categories without a case get
    /// the 146 by 188 cell with no spacing, the same as the Sleeve group.
    /// </summary>
    public static GridInfo GetGridInfo(this DressCategory category,DressType scene)
    {
        GridInfo info;
        info = new GridInfo();
		switch(category)
		{
			case DressCategory.Sleeve:
			case DressCategory.Belt:
			case DressCategory.Tattoo:
			case DressCategory.Corsage:
            {
                info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(146f, 188f);
                info.spacing = new Vector2(0f, 0f);
                break;
            }
            case DressCategory.Acessory:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(130,140f);
				info.spacing = new Vector2(0f,0f);
				break;
			case DressCategory.Shoes:
				if(scene == DressType.Girl)
				{
					info.padding = new RectOffset(0, 0, 0, 0);
					info.cellSize = new Vector2(130,170f);
					info.spacing = new Vector2(0f,0f);
				}
				if(scene == DressType.Boy)
				{
					info.padding = new RectOffset(0, 0, 0, 0);
					info.cellSize = new Vector2(135,150f);
					info.spacing = new Vector2(0f,20);
				}
				break;
			case DressCategory.Dress:
			case DressCategory.Bottom:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(130,180f);
				info.spacing = new Vector2(0f,0f);
				break;
			case DressCategory.Top:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(135,150f);
				info.spacing = new Vector2(0f,20);
				break;
			case DressCategory.Suit:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(135,188f);
				info.spacing = new Vector2(0f,20);
				break;

            case DressCategory.Veil:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(100f, 160f);
				info.spacing = new Vector2(19f,15);
				break;
			case DressCategory.Jewelry:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(100, 165f);
				info.spacing = new Vector2(19f, 20);
				break;
			case DressCategory.Gloves:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(100, 160f);
				info.spacing = new Vector2(19f, 10);
				break;
			case DressCategory.Bouquets:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(100, 162f);
				info.spacing = new Vector2(19f, 0f);
				break;
			case DressCategory.Crown:
				info.padding = new RectOffset(0, 0, 0, 0);
                info.cellSize = new Vector2(100, 150f);
                info.spacing = new Vector2(19f, 20);
                break;
			case DressCategory.Hair:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(135, 165f);
				info.spacing = new Vector2(0,0f);
				break;
			case DressCategory.Tie:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(135, 180f);
				info.spacing = new Vector2(0,0f);
				break;
			case DressCategory.Body:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(135, 180f);
				info.spacing = new Vector2(0,0f);
				break;
			default:
				info.padding = new RectOffset(0, 0, 0, 0);
				info.cellSize = new Vector2(146f, 188f);
				info.spacing = new Vector2(0f, 0f);
				break;
		}

        return info;
    }

	
    /// <summary>
    /// Body is the only category that returns false; every other value, including unlisted ones,
    /// returns true.
    /// </summary>
    public static bool GetLockEnable(this DressCategory category)
    {
        switch (category)
        {
            case DressCategory.Body:
                return false;
        }
        return true;
    }
}

/*
 * Holds the dress catalogue for each scene type and builds outfits from it: item counts per
 * category, the category order for each scene, a starter outfit, random outfits and an ignore
 * list. The constructor fills the count, category and ignore tables, and a lazily created shared
 * instance is reached through Instance. GetCount drives the random builders and returns 0 for any
 * scene or category missing from the count table.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System.Linq;

public class DressData
{
	private static DressData _this;

    /// <summary>
    /// Item counts keyed by scene, then by category. Only Girl and Boy have entries, so GownDesign,
    /// and categories such as Hair for Girl, count as 0.
    /// </summary>
    private Dictionary<DressType, Dictionary<DressCategory, int>> m_DressCount;
	private Dictionary<DressType,List<DressCategory>> m_DressCategoryDict;
	private Dictionary<DressType,List<DressCategory>> m_DressAcessoryDict;

    private List<CCDressItemData> m_IgnoreList;

	public static  DressType CurDressScene;
	public bool EnterPersonalShop;

	/// <summary>
	/// Created on first access and reused afterwards; the constructor is public, so instances made
	/// with new are separate from this one.
	/// </summary>
	public static DressData Instance
	{
		get
		{
			if(_this == null)
			{
				_this = new DressData();
			}
			return _this;
		}
	}

    public DressData()
    {
        Init();
		InitCategory();
        InitIgnoreList();
    }
    private void Init()
    {
        m_DressCount = new Dictionary<DressType,Dictionary<DressCategory, int>>();
        Dictionary<DressCategory, int> count_girl = new Dictionary<DressCategory, int>();
        count_girl.Add(DressCategory.Dress, 12);
        count_girl.Add(DressCategory.Top, 12);
        count_girl.Add(DressCategory.Shoes, 12);
        count_girl.Add(DressCategory.Bottom, 12);
        count_girl.Add(DressCategory.Earrings, 8);
        count_girl.Add(DressCategory.Necklace , 8);
        m_DressCount.Add(DressType.Girl, count_girl);

        Dictionary<DressCategory, int> count_boy = new Dictionary<DressCategory, int>();
		count_boy.Add(DressCategory.Hair, 6);
		count_boy.Add(DressCategory.Body, 4);
		count_boy.Add(DressCategory.Shoes, 6);
		count_boy.Add(DressCategory.Suit, 6);
		count_boy.Add(DressCategory.Tie, 6);
        m_DressCount.Add(DressType.Boy, count_boy);
    }
	private void InitCategory()
	{
		m_DressCategoryDict = new Dictionary<DressType, List<DressCategory>>();
		List<DressCategory> girllist = new List<DressCategory>{
			DressCategory.Dress,
			DressCategory.Top,
			DressCategory.Bottom,
			DressCategory.Shoes,
			DressCategory.Acessory
		};
		m_DressCategoryDict.Add(DressType.Girl, girllist);

		List<DressCategory> boylist = new List<DressCategory>{
			DressCategory.Suit,DressCategory.Hair,DressCategory.Body,
			DressCategory.Tie,DressCategory.Shoes
		};
		m_DressCategoryDict.Add(DressType.Boy,boylist);

		List<DressCategory> gownlist = new List<DressCategory>{
			DressCategory.Top,
			DressCategory.Bottom,
			DressCategory.Sleeve,
			DressCategory.Belt,
			DressCategory.Corsage
		};

		m_DressCategoryDict.Add(DressType.GownDesign,gownlist);
	}

	/// <summary>
	/// ToArray gives the caller a fresh copy on each call; an unknown scene returns null rather
	/// than an empty array.
	/// </summary>
	public DressCategory[] GetSceneCategory(DressType scene)
	{
		if(m_DressCategoryDict.ContainsKey(scene))
		{
			return m_DressCategoryDict[scene].ToArray();
		}
		return null;
	}

	/// <summary>
	/// Scans the scene's count table rather than its category list, so Girl yields Earrings and
	/// Necklace, while Boy and unknown scenes yield an empty list.
	/// </summary>
	public List<DressCategory> GetAcessory(DressType scene)
	{
		List<DressCategory> list_return = new List<DressCategory>();

		if(m_DressCount.ContainsKey(scene))
		{
			Dictionary<DressCategory, int> counts = m_DressCount[scene];
			foreach (KeyValuePair<DressCategory, int> pair in counts)
			{
				DressCategory category = pair.Key;
				if(category.IsAcessory())
				{
					list_return.Add(category);
				}
			}
		}

		return list_return;
	}

	

    /// <summary>
    /// Returns 0 instead of throwing when the scene or category is missing, e.g. (Girl, Dress) is
    /// 12 and (Girl, Hair) is 0.
    /// </summary>
    public int GetCount(DressType scene,DressCategory category)
    {
		
		if(!m_DressCount.ContainsKey(scene))
		{
			return 0;
		}

		Dictionary<DressCategory, int> counts = m_DressCount[scene];

		if(!counts.ContainsKey(category))
		{
			return 0;
		}
		return counts[category];
    }

	public static bool EnableColor(DressCategory category)
	{
		if( category == DressCategory.Body || category == DressCategory.Tattoo)
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// Fixed starter outfits, all with colour 1; other scenes get an empty list. The Girl set's
    /// HairBack and HairFront have no count table entries.
    /// </summary>
    public static List<CCDressItemData> GetBasicDressData(DressType _Scene = DressType.Girl)
    {
        List<CCDressItemData> list = new List<CCDressItemData>();
        switch (_Scene)
        {
            case DressType.Girl:
                //girl
                list.Add(new CCDressItemData(DressType.Girl, DressCategory.HairBack, 7, 1));
                list.Add(new CCDressItemData(DressType.Girl, DressCategory.HairFront, 4, 1));
                list.Add(new CCDressItemData(DressType.Girl, DressCategory.Top, 3, 1));
                list.Add(new CCDressItemData(DressType.Girl, DressCategory.Bottom, 1, 1));
                list.Add(new CCDressItemData(DressType.Girl, DressCategory.Shoes, 3, 1));
    
                break;
            case DressType.Boy:
				list.Add(new CCDressItemData(DressType.Boy, DressCategory.Hair, 1, 1));
				list.Add(new CCDressItemData(DressType.Boy, DressCategory.Suit, 1, 1));
				list.Add(new CCDressItemData(DressType.Boy, DressCategory.Body, 1, 1));
				list.Add(new CCDressItemData(DressType.Boy, DressCategory.Shoes, 1, 1));
                break;
        }
        return list;
    }
	
    /// <summary>
    /// For Girl, the hair front and back indices come from Range(1, 9), and each is redrawn until
    /// it differs from its reject value; these two items go first. A coin flip then picks either
    /// one Dress or a Top plus Bottom pair. Each listed category gets an index from Range(1, count
    /// + 1) and a colour from Range(1, colourCount + 1), e.g. Girl Dress uses Range(1, 13) and
    /// Range(1, 5), and Boy Body uses Range(1, 5) and Range(1, 2).
    /// </summary>
    public List<CCDressItemData> GetRandomDressData(DressType _SceneType,int rejectFront = 0,int rejectBack = 0)
    {

        List<CCDressItemData> list_return = new List<CCDressItemData>();
        List<DressCategory> list = new List<DressCategory>();

		if(_SceneType == DressType.Girl)
		{
			list.Add(DressCategory.Earrings);
			list.Add(DressCategory.Necklace);
			list.Add(DressCategory.Shoes);


			if(CCRandom.Bool)
			{
				list.Add(DressCategory.Dress);
			}
			else
			{
				list.Add(DressCategory.Top);
				list.Add(DressCategory.Bottom);
			}
			int hairFrontIndex = 0;
			do
			{
				hairFrontIndex = CCRandom.Range(1,9);
			}while(hairFrontIndex == rejectFront);

			int hairBackIndex = 0;
			do
			{
				hairBackIndex = CCRandom.Range(1,9);
			}while(hairBackIndex == rejectBack);


			CCDressItemData hairFrontData = new CCDressItemData(_SceneType,DressCategory.HairFront,hairFrontIndex,1);
			CCDressItemData hairBackData = new CCDressItemData(_SceneType,DressCategory.HairBack,hairBackIndex,1);

			list_return.Add(hairFrontData);
			list_return.Add(hairBackData);

		}else if(_SceneType == DressType.Boy)
		{
			list.Add(DressCategory.Shoes);
			list.Add(DressCategory.Tie);
			list.Add(DressCategory.Hair);
			list.Add(DressCategory.Body);
			list.Add(DressCategory.Suit);
		}

		foreach(DressCategory category in list)
        {
			int itemIndex = CCRandom.Range(1,(this.GetCount(_SceneType, category))+1);
			int color = CCRandom.Range(1,_SceneType.GetColorCount(category)+1);
			list_return.Add(new CCDressItemData(_SceneType,category,itemIndex,color));
        }
        return list_return;
    }

	/// <summary>
	/// Builds shoes plus either a Dress or a Top and Bottom pair, avoiding the item outList holds
	/// for each of those categories, and adds a hair item with colour from Range(1, 10).
	/// </summary>
	public List<CCDressItemData> GetRandomDressDataWithRemove(DressType _SceneType, List<CCDressItemData> outList)
	{
		List<DressCategory> list = new List<DressCategory>();

		list.Add(DressCategory.Shoes);
		int randomType = CCRandom.Range(0,2);
		if(randomType == 0)
		{
			list.Add(DressCategory.Dress);
		}else if(randomType == 1)
		{
			list.Add(DressCategory.Top);
			list.Add(DressCategory.Bottom);
		}
		List<CCDressItemData> list_return = new List<CCDressItemData>();
		int hairIndex = CCRandom.Range(1, (this.GetCount(_SceneType, DressCategory.Hair)+1));
		int hairColor = CCRandom.Range(1, 10);
		CCDressItemData hairData = new CCDressItemData(_SceneType,DressCategory.Hair,hairIndex,hairColor);
		list_return.Add(hairData);

		foreach(DressCategory category in list)
		{
			// The placeholder has itemIndex 1, so when outList has no item of this category, index
			// 1 is still taken out of the choices; if several items share the category, the last
			// one decides.
			CCDressItemData removeData = new CCDressItemData(_SceneType,DressCategory.Acessory,1,1);
			foreach(CCDressItemData item in outList)
			{
				if(item.category == category)
				{
					removeData = item;
				}
			}
			// The candidates are 1 up to the category count, minus the excluded index, e.g. 12
			// shoes with an outList shoe of 5 leave 11 choices, and the pick is made by position
			// in that list.
			List<int> templist = new List<int>();
			int max = this.GetCount(_SceneType,category);
			for(int i = 1;i <=max;i++)
			{
				templist.Add(i);
			}
			templist.Remove(removeData.itemIndex);
			int index = CCRandom.Range(0,templist.Count);
			int itemIndex = templist[index];
			list_return.Add(new CCDressItemData(_SceneType,category,itemIndex,1));
		}

		return list_return;
		
	}

    private void InitIgnoreList()
    {
        m_IgnoreList = new List<CCDressItemData>();
        m_IgnoreList.Add(new CCDressItemData(DressType.Girl, DressCategory.Veil, 6, 1));
        m_IgnoreList.Add(new CCDressItemData(DressType.Girl, DressCategory.Veil, 8, 1));
    }
    /// <summary>
    /// Compares scene, category and item index only, so an item of any colour counts as ignored.
    /// </summary>
    public bool GetIgnoreEnable(CCDressItemData item)
    {
        foreach (CCDressItemData data in m_IgnoreList)
        {
            if (data.scene == item.scene && data.category == item.category && data.itemIndex == item.itemIndex)
            {
                return true;
            }
        }
        return false;
    }

	
}

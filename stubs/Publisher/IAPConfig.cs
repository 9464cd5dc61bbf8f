// Stand-in for the publisher's item and IAP config models. No config is loaded here; the game
// gives each product one id that serves as item id, IAP config id and store id (StoreConfigData),
// so the models answer with that same id.
namespace TabTale
{
	public class ItemConfigData
	{
		public string id;
		public string name;
		public string iapConfigId;
		public string category;
	}

	public class IAPConfigData
	{
		public string id;
		public string iapId;
		public string name;
		public string description;
		public string store;
		public bool consumable;
		public bool noAdsIap;
	}

	public class ItemConfigModel
	{
		public ItemConfigData GetItem(string itemId)
		{
			ItemConfigData data = new ItemConfigData();
			data.id = itemId;
			data.name = itemId;
			data.iapConfigId = itemId;
			data.category = "Store_Product";
			return data;
		}

		public string GetIAPConfigID(string itemId)
		{
			return itemId;
		}
	}

	public class IAPConfigModel
	{
		public string GetIAPId(string iapConfigId)
		{
			return iapConfigId;
		}
	}
}

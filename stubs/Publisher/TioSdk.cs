// Stand-in for the TioSdk ad and analytics SDK: ad products counted by views, ads never shown
// unless a test sets AdReady, analytics written to the log.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TioSdk
{
	public class AdManager
	{
		public enum SHOW_AD_TYPE
		{
			BUTTON
		}

		// A product unlocked by watching priceCount ads.
		public class AdProduct
		{
			public string key;
			public int type;
			public int priceCount;
			public string name;
			public int viewCount;

			public AdProduct(string key, int type, int priceCount, string name)
			{
				this.key = key;
				this.type = type;
				this.priceCount = priceCount;
				this.name = name;
			}
		}

		static AdManager s_Instance;

		public static AdManager Instance
		{
			get
			{
				if (s_Instance == null)
					s_Instance = new AdManager();
				return s_Instance;
			}
		}

		Dictionary<string, AdProduct> m_Products = new Dictionary<string, AdProduct>();

		// Only a test's own call sets this.
		public bool AdReady { get; set; }

		public void AddProduct(AdProduct product)
		{
			m_Products[product.key] = product;
		}

		public AdProduct GetProduct(string key)
		{
			// A scene with no product asks with no key: it has none.
			AdProduct product = null;
			if (key != null)
				m_Products.TryGetValue(key, out product);
			return product;
		}

		// The callback hears whether an ad was watched to the end.
		public void showAd(int placement, Action<bool> onFinished)
		{
			Debug.Log("AdManager: ad " + placement + (AdReady ? " shown" : " not ready"));
			if (onFinished != null)
				onFinished(AdReady);
		}

		public void showAd(SHOW_AD_TYPE type)
		{
			Debug.Log("AdManager: ad " + type + (AdReady ? " shown" : " not ready"));
		}
	}

	public static class Analysis
	{
		public static IEnumerator UploadDeviceInfo()
		{
			Debug.Log("Analysis: upload device info");
			yield break;
		}
	}

	// The SDK queues its callbacks for the main thread; nothing is queued here.
	public static class CallbackHandler
	{
		public static void Update()
		{
		}
	}
}

namespace TioSdk.Android
{
	// Not an Android device: no SDK level.
	public class BuildVersion
	{
		public int SDK_INT { get { return 0; } }
	}
}

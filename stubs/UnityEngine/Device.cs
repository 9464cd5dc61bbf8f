// Stand-in for Unity's device calls (Handheld, Caching, the Android Java bridge): they do nothing
// here but the Android activity's name filter.
namespace UnityEngine
{
	public enum AndroidActivityIndicatorStyle { Small = 2 }

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }

		public static void StartActivityIndicator() { }

		public static void StopActivityIndicator() { }
	}

	public static class Caching
	{
		public static bool ClearCache() { return true; }
	}

	// There is no Android activity here. Its name filter, filterCharacterName, accepts every name
	// but the empty one (the device's list of refused words is not here); other calls answer the
	// type's default.
	public class AndroidJavaObject : System.IDisposable
	{
		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "filterCharacterName" && typeof(T) == typeof(bool))
				return (T)(object)!string.IsNullOrEmpty(args[0] as string);
			return default(T);
		}

		// No Java reference is held here, so there is nothing to release.
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
	}
}

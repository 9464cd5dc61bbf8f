// Stand-in for Unity's device calls (Handheld, Caching, the Android Java bridge): they do nothing here.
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

	// There is no Android activity here: calls answer the type's default.
	public class AndroidJavaObject
	{
		public T Call<T>(string methodName, params object[] args) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
	}
}

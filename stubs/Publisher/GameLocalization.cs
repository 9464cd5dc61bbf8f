// Stand-in for the publisher framework's GameLocalization: no string tables are here, so a text
// key reads as itself.
namespace TabTale
{
	public static class GameLocalization
	{
		public static string Get(string key)
		{
			return key;
		}
	}
}

// Stand-in for the publisher framework's NetworkCheck. This build has no network service to reach
// (no store, no game centre), so it reports offline and the game takes its "no internet" paths.
using UnityEngine;

namespace TabTale
{
	public class NetworkCheck
	{
		public bool HasInternetConnection()
		{
			return false;
		}

		public void ShowNoConnectionPopup()
		{
			Debug.Log("NetworkCheck: no internet connection");
		}
	}
}

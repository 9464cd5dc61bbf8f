// Stand-in for the publisher framework's NetworkCheck. This build has no network service to reach
// (no store, no game centre), so it reports offline and the game takes its "no internet" paths,
// unless a test sets Connected.
using UnityEngine;

namespace TabTale
{
	public class NetworkCheck
	{
		// Only a test's own call sets this.
		public bool Connected { get; set; }

		public bool HasInternetConnection()
		{
			return Connected;
		}

		public void ShowNoConnectionPopup()
		{
			Debug.Log("NetworkCheck: no internet connection");
		}
	}
}

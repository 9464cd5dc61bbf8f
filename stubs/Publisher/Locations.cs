// Stand-in for the publisher's ad locations (interstitials): no location is ready unless a test
// sets Ready; showing one closes it at once.
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
	public enum ApplicationLocation
	{
		Interstitial,
		SceneTransitions
	}

	public class LocationResult
	{
		public ApplicationLocation location;

		public LocationResult(ApplicationLocation location)
		{
			this.location = location;
		}

		public override string ToString()
		{
			return location.ToString();
		}
	}

	public class LocationClosedSignal : Signal<LocationResult> { }

	public interface ILocationManager
	{
		bool IsReady(ApplicationLocation location);
		void Show(ApplicationLocation location);
	}

	public class LocationManager : ILocationManager
	{
		[Inject]
		public LocationClosedSignal closedSignal { get; set; }

		// Only a test's own call sets this.
		public bool Ready { get; set; }

		public bool IsReady(ApplicationLocation location)
		{
			return Ready;
		}

		public void Show(ApplicationLocation location)
		{
			Debug.Log("LocationManager: show " + location);
			closedSignal.Dispatch(new LocationResult(location));
		}
	}
}

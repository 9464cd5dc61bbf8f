// Stand-in for Unity's EventSystem: there is no UI raycasting here, so no pointer is ever over a UI object.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static EventSystem s_Current;

		public int pixelDragThreshold = 10;

		// The enabled event system; one that outlives scene loads is made on first use when the scene has none.
		public static EventSystem current
		{
			get
			{
				if (s_Current == null)
				{
					GameObject go = new GameObject("EventSystem");
					DontDestroyOnLoad(go);
					s_Current = go.AddComponent<EventSystem>();
				}
				return s_Current;
			}
		}

		private void OnEnable()
		{
			s_Current = this;
		}

		private void OnDisable()
		{
			if (s_Current == this)
				s_Current = null;
		}

		public bool IsPointerOverGameObject() { return false; }

		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}

// Stand-in for the publisher framework's popup (modal) system: the modality manager loads a popup
// prefab by name from Resources under the ModalsCanvas, shows it, and keeps the mask up while a
// masked popup is open; AppModalView.Close removes the popup.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale
{
	public enum IModalMaskType
	{
		Masked,
		NonMasked
	}

	public class AppModalHandle
	{
		public string name;
		public IModalMaskType maskType;

		public AppModalHandle(string name) : this(name, IModalMaskType.Masked)
		{
		}

		public AppModalHandle(string name, IModalMaskType maskType)
		{
			this.name = name;
			this.maskType = maskType;
		}
	}

	public interface IModalityManager
	{
		void Add(AppModalHandle handle, bool overlay, bool queued);
		bool IsModalPresent { get; }
	}

	// The game always passes overlay = true, queued = false: the popup opens at once on top.
	public class ModalityManager : IModalityManager
	{
		List<AppModalView> m_Open = new List<AppModalView>();

		public void Add(AppModalHandle handle, bool overlay, bool queued)
		{
			GameObject prefab = Resources.Load<GameObject>(handle.name);
			if (prefab == null)
			{
				Debug.LogError("ModalityManager: no popup prefab " + handle.name);
				return;
			}
			ModalsCanvas canvas = Object.FindObjectOfType<ModalsCanvas>();
			if (canvas == null)
			{
				// The popup layer outlives scene loads, so a popup closed as its scene ends still
				// shrinks away and reports its key.
				canvas = new GameObject("DialogCanvas").AddComponent<ModalsCanvas>();
				Object.DontDestroyOnLoad(canvas.gameObject);
				// The camera the popup layer is drawn with.
				GameObject camera = new GameObject("DialogCanvas Camera");
				camera.transform.SetParent(canvas.transform, false);
				camera.AddComponent<Camera>().orthographic = true;
			}

			GameObject popup = Object.Instantiate(prefab, canvas.transform);
			AppModalView view = popup.GetComponent<AppModalView>();
			if (view == null)
				view = popup.AddComponent<AppModalView>();
			view.m_Manager = this;
			view.m_Handle = handle;
			m_Open.Add(view);
			// Popups hide themselves on Awake; showing them is the manager's part.
			popup.SetActive(true);
			UpdateMask();
		}

		public bool IsModalPresent
		{
			get
			{
				m_Open.RemoveAll(view => view == null);
				return m_Open.Count > 0;
			}
		}

		internal void Closed(AppModalView view)
		{
			m_Open.Remove(view);
			UpdateMask();
		}

		void UpdateMask()
		{
			ModalsCanvas canvas = Object.FindObjectOfType<ModalsCanvas>();
			if (canvas == null || canvas.mask == null)
				return;
			m_Open.RemoveAll(view => view == null);
			canvas.mask.SetActive(m_Open.Exists(view => view.m_Handle.maskType == IModalMaskType.Masked));
		}
	}

	public class AppModalView : MonoBehaviour
	{
		internal ModalityManager m_Manager;
		internal AppModalHandle m_Handle;

		public void Close()
		{
			Destroy(gameObject);
			if (m_Manager != null)
				m_Manager.Closed(this);
		}
	}

	// The canvas popups open under; its mask darkens the scene behind a masked popup.
	public class ModalsCanvas : MonoBehaviour
	{
		public GameObject mask;

		void Awake()
		{
			if (mask != null)
				return;
			mask = new GameObject("Mask");
			mask.transform.SetParent(transform, false);
			mask.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.643137264f);
			mask.SetActive(false);
		}
	}
}

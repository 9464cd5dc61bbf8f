/*
 * Coordinates the nose strip buttons found among its children. Start points their callbacks here
 * and blinks the guide until a strip is first dropped. When a strip finishes pasting on, auto
 * animation switching is turned off, a tray is created and shown, and the strip is told to wait
 * for removal at the tray's first icon slot. When it finishes moving off, switching resumes, the
 * tray hides, and after that the next-step signal fires for Nosestrip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaNosestripControl : MonoBehaviour {
	public GameObject m_Guide;

	private Coroutine m_GuideCoroutine;

	private List<SpaNosestripButton> buttons;

	private SpaPlantControl m_PlantControl;

	[SerializeField]
	private SpaTrayView m_TrayPrefab;

	private SpaTrayView m_Tray;

	private void Start()
	{
		this.buttons = new List<SpaNosestripButton>(base.GetComponentsInChildren<SpaNosestripButton>());
		foreach (SpaNosestripButton button in this.buttons)
		{
			button.OnDragEnd = this.HidePlant;
			button.OnMoveEnd = this.OnMoveEnd;
		}
		this.m_GuideCoroutine = base.StartCoroutine(this.ShowGuide());
		this.m_PlantControl = GetComponentInParent<SpaPlantControl>();
	}

	private void OnDestroy()
	{
		if (this.m_Tray != null)
		{
			UnityEngine.Object.Destroy(m_Tray.gameObject);
			this.m_Tray = null;
		}
		if (this.buttons != null)
		{
			foreach (SpaNosestripButton button in this.buttons)
			{
				if (button != null)
				{
					UnityEngine.Object.Destroy(button.gameObject);
				}
			}
			this.buttons = null;
		}
	}

	/// <summary>
	/// When drag nose strip button end
	/// </summary>
	private void HidePlant()
	{
		this.m_PlantControl.Hide();
		this.StopsGuide();
	}

	/// <summary>
	/// When move button end, it will show the tray or hide the tray.
	/// </summary>
	private void OnMoveEnd(SpaNosestripButton dragButton, bool inUsing)
	{
		if (inUsing)
		{
			SpaData.CharacterControl.Character.Animation.SetAutoSwithEnable(false);
			GameObject tray = UnityEngine.Object.Instantiate<GameObject>(this.m_TrayPrefab.gameObject);
			// The tray is parented with worldPositionStays false, so it keeps its prefab-local
			// layout under the plant's parent.
			tray.transform.SetParent(this.m_PlantControl.transform.parent, false);
			this.m_Tray = tray.GetComponent<SpaTrayView>();
			this.m_Tray.Show(null);
			dragButton.PrepareRemove(this.m_Tray.GetIconPosTrans(0));
		}
		else
		{
			SpaData.CharacterControl.Character.Animation.SetAutoSwithEnable(true);
            SpaData.CharacterControl.Character.Animation.SwitchAnimation();
            if (this.m_Tray != null)
			{
				this.m_Tray.Hide(() => {
					dragButton.m_NextSingal.Dispatch(SpaCategory.Nosestrip);
				});
			}
		}
		// Nose strip textures are erased after both the paste-on move and the removal move.
		SpaData.CharacterControl.EraseTextures(SpaCategory.Nosestrip);
	}

	/// <summary>
	/// Blinks the guide
	/// </summary>
	private IEnumerator ShowGuide()
	{
		for (;;)
		{
			// Toggles every half second until StopsGuide, which also leaves the guide hidden.
			this.m_Guide.SetActive(!this.m_Guide.activeSelf);
			yield return new WaitForSeconds(.5f);
		}
	}

	public void StopsGuide()
	{
		this.m_Guide.SetActive(false);
		if (this.m_GuideCoroutine != null)
		{
			base.StopCoroutine(this.m_GuideCoroutine);
			this.m_GuideCoroutine = null;
		}
	}
}

/*
 * Base for the spa drag tools. Start caches the icon's parent and local pose. Drag start reparents
 * the icon under m_DragRoot, each move snaps it to m_IconPos's position and rotation, and drag end
 * puts it back under the cached parent with the cached pose. Subclasses use the parent
 * SpaPlantControl found here and the injected next-step signal.
 */
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;

public class SpaDragButton : CCDragButton {
	[SerializeField]
	protected Transform m_Icon;

	[SerializeField]
	protected Transform m_DragRoot;

	[SerializeField]
	protected GameObject m_IconPos;

	protected Transform m_IconParent;

	protected Vector3 m_IconOriginPos;

	protected Vector3 m_IconEulerAngles;

	protected SpaPlantControl m_PlantControl;

	[Inject]
	public SpaNextSignal m_NextSingal { get; set; }

	protected override void Start()
	{
		base.Start();
		this.m_IconParent = this.m_Icon.parent;
		this.m_IconOriginPos = this.m_Icon.transform.localPosition;
		this.m_IconEulerAngles = this.m_Icon.transform.localEulerAngles;
		this.m_PlantControl = GetComponentInParent<SpaPlantControl>();
	}

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		base.OnCCDragStart(eventData);
		CCSound.Play(m_SoundType);
		// Reparenting under the drag root lets the icon move freely. Start must have run first so
		// the original parent can be restored.
		this.m_Icon.SetParent(this.m_DragRoot);
	}

	protected override void OnCCDragMove(PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);
		this.m_Icon.transform.position = this.m_IconPos.transform.position;
		this.m_Icon.transform.localEulerAngles = this.m_IconPos.transform.localEulerAngles;
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);
		this.m_Icon.SetParent(this.m_IconParent);
		this.m_Icon.transform.localPosition = this.m_IconOriginPos;
		this.m_Icon.transform.localEulerAngles = this.m_IconEulerAngles;
	}
}

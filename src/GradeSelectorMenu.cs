/*
 * A pop-in menu that slides in from the right and back out, holding items that AddItem parents to
 * a container. Awake sets both directions and places the menu at its off-screen position.
 * InFromRight tweens the anchored position to zero and OutToRight tweens it back off-screen, each
 * over half a second.
 */
using UnityEngine;
using CYDAVIK.Core.V1.UI;
using DG.Tweening;

public class GradeSelectorMenu : PopInMenu
{
	private const float TWEEN_IN_DURATION = 0.5f;
	private const float TWEEN_OUT_DURATION = 0.5f;

	[SerializeField] private Canvas m_canvas = null;
	[SerializeField] private RectTransform m_container = null;
	[SerializeField] private Vector3 m_offset = new Vector3();

	private System.Collections.Generic.List<GameObject> m_contents = new System.Collections.Generic.List<GameObject>();

	protected override void Awake()
	{
		base.Awake();
		m_inDirection = Direction.IN_FROM_RIGHT;
		m_outDirection = Direction.OUT_TO_RIGHT;

		GetComponent<RectTransform>().anchoredPosition3D = GetOutRightPosition();
	}

	void Start()
	{
		
	}

	public void AddItem(GameObject go)
	{
		go.transform.SetParent(m_container, false);
		m_contents.Add(go);
	}

	protected override void InFromRight()
	{
		base.InFromRight();
		RectTransform rt = GetComponent<RectTransform>();
		rt.DOAnchorPos(new Vector2(0f, 0f), TWEEN_IN_DURATION, false);
	}

	protected override void OutToRight()
	{
		base.OutToRight();
		RectTransform rt = GetComponent<RectTransform>();
		float width = rt.parent.GetComponent<RectTransform>().rect.width * m_canvas.scaleFactor;
		rt.DOAnchorPos(GetOutRightPosition(), TWEEN_OUT_DURATION, false);
	}

	/// <summary>
	/// Off-screen x in canvas units: half the screen space beside the scaled parent width, plus 1.2
	/// times this menu's width. E.g. screen 1000, parent 800, scale 1, menu 200: 100 + 240 = 340.
	/// </summary>
	private Vector3 GetOutRightPosition()
	{
		RectTransform rt = GetComponent<RectTransform>();
		float width = rt.parent.GetComponent<RectTransform>().rect.width * m_canvas.scaleFactor;
		return new Vector3((Screen.width - width)/2/m_canvas.scaleFactor + rt.rect.width * 1.2f, 0f, 0f);
	}
}

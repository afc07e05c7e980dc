using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	/// <summary>
	/// A version of UIScrollView that can be navigated via button clicks instead of scrolling.
	/// </summary>
	[SelectionBase]
	[RequireComponent(typeof(RectTransform))]
	public class NavigationScrollList : UIBehaviour, ILayoutController, ICanvasElement, IPointerClickHandler, IScrollHandler, ILayoutGroup
	{
		/// <summary>
		/// Event delegate triggered on selection change.
		/// </summary> 
		[System.Serializable] public class ScrollListEvent : UnityEvent<int> { }

		/// <summary>
		/// Event delegate triggered on select item.
		/// </summary> 
		[System.Serializable] public class SelectItemEvent : UnityEvent { }

		/// <summary>
		/// Event delegate triggered on select previous item.
		/// </summary> 
		[System.Serializable] public class SelectPreviousItemEvent : UnityEvent { }

		/// <summary>
		/// Event delegate triggered on select next item.
		/// </summary> 
		[System.Serializable] public class SelectNextItemEvent : UnityEvent { }

		[SerializeField] private RectTransform m_Content;

		[SerializeField] private Orientation m_Orientation;

		[SerializeField] private NavigationMode m_NavigationMode;

		[SerializeField] private Button m_previousButton;

		[SerializeField] private Button m_nextButton;

		[SerializeField] private Button m_selectButton;

		[SerializeField] private RectTransform m_ItemSelected;

		[SerializeField] private int m_ItemSelectedIndex;

		[NonSerialized] private List<RectTransform> m_itensList = new List<RectTransform>();

		private bool m_reorderedChildren = false;

		protected NavigationScrollList()
		{ }

		/// <summary>
		/// Reference to the viewport RectTransform that is the parent of the content RectTransform.
		/// </summary>
		private RectTransform m_ViewRect;

		/// <summary>
		/// Starting localPosition of the content
		/// </summary>
		private Vector2 m_ContentStartPosition = Vector2.zero;

		/// <summary>
		/// Tracker for automatically handling tweakable values on the RectTransform.
		/// </summary>
		protected DrivenRectTransformTracker m_Tracker;


		/// <summary>
		/// Property on the content RectTransform.
		/// </summary>
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		/// <summary>
		/// Property on the content Orientation.
		/// </summary>
		public Orientation orientation { get { return m_Orientation; } set { m_Orientation = value; } }

		/// <summary>
		/// Property on the content NavigationMode.
		/// </summary>
		public NavigationMode navigationMode { get { return m_NavigationMode; } set { m_NavigationMode = value; } }

		/// <summary>
		/// Property on the content PreviousButton.
		/// </summary>
		public Button previousButton
		{
			get { return m_previousButton; }
			// Moving the listener from the old button to the new one keeps the old button from
			// still driving this list.
			set
			{
				if (m_previousButton)
					m_previousButton.onClick.RemoveListener(PreviousButtonClicked);

				m_previousButton = value;

				if (m_previousButton)
					m_previousButton.onClick.AddListener(PreviousButtonClicked);
			}
		}

		/// <summary>
		/// Property on the content NextButton.
		/// </summary>
		public Button nextButton
		{
			get { return m_nextButton; }
			set
			{
				if (m_nextButton)
					m_nextButton.onClick.RemoveListener(NextButtonClicked);

				m_nextButton = value;

				if (m_nextButton)
					m_nextButton.onClick.AddListener(NextButtonClicked);
			}
		}

		/// <summary>
		/// Property on the content SelectButton.
		/// </summary>
		public Button selectButton
		{
			get { return m_selectButton; }
			set
			{
				if (m_selectButton)
					m_selectButton.onClick.RemoveListener(SelectButtonClicked);

				m_selectButton = value;

				if (m_selectButton)
					m_selectButton.onClick.AddListener(SelectButtonClicked);
			}
		}

		protected List<RectTransform> itensList { get { return m_itensList; } }

		public RectTransform itemSelected { get { return m_ItemSelected; } }

		public int itemSelectedIndex
		{ get { return m_ItemSelectedIndex; }
			set
			{
				// The setter does not range-check the value; selectItem throws on an index outside
				// the list.
				m_ItemSelectedIndex = value;
				selectItem(m_ItemSelectedIndex);
				SetContentAnchoredPosition();
			}
		}

		/// <summary>
		/// Event triggered on select previous item
		/// </summary>
		public SelectPreviousItemEvent onPrevious { get { return m_OnPrevious; } set { m_OnPrevious = value; } }
		[SerializeField]
		private SelectPreviousItemEvent m_OnPrevious = new SelectPreviousItemEvent();

		/// <summary>
		/// Event triggered on select next item
		/// </summary>
		public SelectNextItemEvent onNext { get { return m_OnNext; } set { m_OnNext = value; } }
		[SerializeField]
		private SelectNextItemEvent m_OnNext = new SelectNextItemEvent();

		/// <summary>
		/// Event triggered on select item
		/// </summary>
		public SelectItemEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }
		[SerializeField]
		private SelectItemEvent m_OnSelect = new SelectItemEvent();


		/// <summary>
		/// Event triggered on change selection item
		/// </summary>
		public ScrollListEvent onChangeSelection { get { return m_OnChangeSelection; } set { m_OnChangeSelection = value; } }
		[SerializeField]
		private ScrollListEvent m_OnChangeSelection = new ScrollListEvent();


		/// <summary>
		/// The current viewable area of the content,
		/// </summary>
		protected RectTransform viewRect
		{
			get
			{
				if (m_ViewRect == null)
				{
					m_ViewRect = (RectTransform)transform;
				}
				return m_ViewRect;
			}
		}

		protected override void Awake()
		{
			addChildItens();
		}

		protected override void Start()
		{
			selectItem(m_ItemSelectedIndex);
			// Positioning is delayed slightly so item layout has settled before the selected
			// item's anchored position is read.
			Invoke("SetContentAnchoredPosition", 0.01f);
		}

		public enum NavigationMode { CLAMPED, INFINITE }
		public enum Orientation { VERTICAL, HORIZONTAL }

		public void Initialize(NavigationMode navigation, Orientation orientation, Button previousButton, Button nextButton, Button selectButton, int itemSelected)
		{
			m_Orientation = orientation;
			m_NavigationMode = navigation;
			// While enabled, the button properties move the listeners to the new buttons; otherwise
			// OnEnable adds them.
			if (isActiveAndEnabled)
			{
				this.previousButton = previousButton;
				this.nextButton = nextButton;
				this.selectButton = selectButton;
			}
			else
			{
				m_previousButton = previousButton;
				m_nextButton = nextButton;
				m_selectButton = selectButton;
			}
			m_ItemSelectedIndex = itemSelected;

			addChildItens();
			selectItem(m_ItemSelectedIndex);
			SetContentAnchoredPosition();
		}

		protected void addChildItens()
		{
			// Clearing first means calling this again rebuilds the list instead of appending
			// duplicates.
			m_itensList.Clear();

			// Only active, layout-participating RectTransform children become items, so inactive
			// or ignore-layout children are never navigable and indexes count only the kept ones.
			for (var i = 0; i < m_Content.childCount; ++i)
			{
				var rect = m_Content.GetChild(i) as RectTransform;

				if (rect == null)
					continue;

				var ignorer = rect.GetComponent(typeof(ILayoutIgnorer)) as ILayoutIgnorer;

				if (rect.gameObject.activeInHierarchy && ((ignorer == null) || ignorer.ignoreLayout == false))
				{
					m_itensList.Add(rect);
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// Listeners are added on every enable and removed in OnDisable, so the pair keeps
			// exactly one listener per button.
			if (m_previousButton)
				m_previousButton.onClick.AddListener(PreviousButtonClicked);

			if (m_nextButton)
				m_nextButton.onClick.AddListener(NextButtonClicked);

			if (m_selectButton)
				m_selectButton.onClick.AddListener(SelectButtonClicked);

			CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
			m_Tracker.Clear();
		}

		protected override void OnDisable()
		{
			CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);

			if (m_previousButton)
				m_previousButton.onClick.RemoveListener(PreviousButtonClicked);

			if (m_nextButton)
				m_nextButton.onClick.RemoveListener(NextButtonClicked);

			if (m_selectButton)
				m_selectButton.onClick.RemoveListener(SelectButtonClicked);

			m_reorderedChildren = false;
			base.OnDisable();
		}

		public override bool IsActive()
		{
			// Without content there is nothing to navigate, so the list reports itself inactive.
			return base.IsActive() && m_Content != null;
		}

		private void EnsureChildrenReorder() { if (!m_reorderedChildren && !CanvasUpdateRegistry.IsRebuildingLayout()) Canvas.ForceUpdateCanvases(); }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
		}
		/// <summary>
		/// Override to alter or add to the code that keeps the appearance of the scroll view updated.
		/// </summary>
		public virtual void SetLayoutHorizontal()
		{
		}
		/// <summary>
		/// Override to alter or add to the code that keeps the appearance of the scroll view updated.
		/// </summary>
		public virtual void SetLayoutVertical()
		{
		}

		/// <summary>
		/// Handling for when the content is scrolled.
		/// </summary>
		/// <param name="data"></param>
		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
				return;

		}

		public virtual void Rebuild(CanvasUpdate executing)
		{
			if (executing != CanvasUpdate.PostLayout)
				return;

			// Marks that a post-layout pass has run, so EnsureChildrenReorder skips forcing a
			// canvas update until the next disable.
			m_reorderedChildren = true;
		}

		protected virtual void SetContentAnchoredPosition()
		{
			if (m_Orientation == Orientation.HORIZONTAL)
			{
				// Moves the content so the selected item lands at the content's start position;
				// the pivot term offsets by the item's own size, e.g. width 100 with pivot 0.5
				// adds 50.
				float deltaX = -m_ItemSelected.anchoredPosition.x - m_ContentStartPosition.x + m_ItemSelected.rect.width * m_ItemSelected.pivot.x;
				Vector2 position = new Vector2(m_ContentStartPosition.x + deltaX, m_Content.anchoredPosition.y);
				m_Content.anchoredPosition = position;
			}
			else
			{
				// Same alignment on the vertical axis, using height and the y pivot.
				float deltaY = -m_ItemSelected.anchoredPosition.y - m_ContentStartPosition.y + m_ItemSelected.rect.height * m_ItemSelected.pivot.y;
				Vector2 position = new Vector2(m_Content.anchoredPosition.x, m_ContentStartPosition.y + deltaY);
				m_Content.anchoredPosition = position;
			}
		}

		public virtual void PreviousButtonClicked()
		{
			m_ItemSelectedIndex--;

			// CLAMPED stops at the first item, INFINITE wraps to the last; with an empty list
			// INFINITE yields -1 and selectItem then throws.
			if (m_ItemSelectedIndex < 0)
			{
				if (m_NavigationMode == NavigationMode.INFINITE)
					m_ItemSelectedIndex = m_itensList.Count - 1;
				else
					m_ItemSelectedIndex = 0;
			}

			selectItem(m_ItemSelectedIndex);
			SetContentAnchoredPosition();
			m_OnPrevious.Invoke();
		}

		private void NextButtonClicked()
		{
			m_ItemSelectedIndex++;

			// CLAMPED stops at the last item, INFINITE wraps to the first.
			if (m_ItemSelectedIndex >= m_itensList.Count)
			{
				if (m_NavigationMode == NavigationMode.INFINITE)
					m_ItemSelectedIndex = 0;
				else
					m_ItemSelectedIndex = m_itensList.Count - 1;
			}
			selectItem(m_ItemSelectedIndex);
			SetContentAnchoredPosition();
			m_OnNext.Invoke();
		}

		private void SelectButtonClicked()
		{
			if (indexOf(m_ItemSelected) < 0)
				return;

			selectItem(indexOf(m_ItemSelected));
			m_OnSelect.Invoke();
		}

		public void selectItem(RectTransform itemObject)
		{
			if (indexOf(itemObject) < 0)
				return;

			selectItem(indexOf(itemObject));
		}

		public void selectItem(int itemNum)
		{

			// GetRange throws if itemNum is outside 0..Count-1, so callers must keep the index in
			// range; an empty list fails for any index.
			RectTransform item = m_itensList.GetRange(itemNum, 1)[0];

			bool changed = item != m_ItemSelected;
			m_ItemSelected = item;
			if (changed)
				m_OnChangeSelection.Invoke(itemNum);
		}

		public int indexOf(RectTransform itemObject)
		{
			return m_itensList.IndexOf(itemObject);
		}

		public void AddItem(RectTransform newItem)
		{
			m_itensList.Add(newItem);
			// Only the list is updated here; the new item is not positioned by a layout pass, only
			// the content is moved back onto the selected item.
			newItem.parent = m_Content;
			SetContentAnchoredPosition();
		}

		public void AddItemAtPosition(RectTransform newItem, int pos)
		{
			m_itensList.Insert(pos, newItem);
			newItem.parent = m_Content;
			SetContentAnchoredPosition();
		}

		public void RemoveItem(RectTransform itemToRemove)
		{
			m_itensList.Remove(itemToRemove);
			// The removed item is detached, but the selected item is not changed even if it was
			// the one removed.
			itemToRemove.parent = null;
			SetContentAnchoredPosition();
		}

		public void RemoveItem(int indexToRemove)
		{
			// This overload only drops the list entry; the item stays parented to the content and
			// the selection and content position are unchanged.
			m_itensList.RemoveAt(indexToRemove);
		}
		Transform ICanvasElement.transform { get { return transform; } }

		bool ICanvasElement.IsDestroyed()
		{
			return IsDestroyed();
		}
	}
}

using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// Combo box which settings up with two types (Item data and item itself)
	/// </summary>
	public class ComboBox<T1, T2> : MonoBehaviour
		where T1 : ComboBoxItemData
		where T2 : ComboBoxItem<T1>
	{
		//========================================================
		// Components
		[SerializeField]
		protected RectTransform m_valueItemContainer;

		/// <summary>
		/// The control button's click listener is swapped between Open and Close as the list opens
		/// and closes.
		/// </summary>
		[SerializeField]
		protected Button m_ControlBtn;

		[SerializeField]
		protected RectTransform m_ItemContainer;

		[SerializeField]
		protected T2 m_itemPrefab;

		[SerializeField]
		protected T2 m_valueItem;

		[SerializeField]
		protected float m_openTime = 0.05f;
		//========================================================

		protected List<ComboBoxItem<T1>> m_items = new List<ComboBoxItem<T1>>();

		/// <summary>
		/// Set once the list has been opened. After that, picking an item also closes the list.
		/// </summary>
		protected bool isCloseNeeded = false;

		//========================================================
		// Public Members
		public static readonly string PREFAB_PATH = "ComboBox";
		//========================================================

		//========================================================
		// Events
		public event ItemDataActionDelegate OnItemChanged;

		protected virtual void Start()
		{
			// The list starts hidden, and the value item is made non-clickable so only the control
			// button opens the list.
			m_ItemContainer.gameObject.SetActive(false);

			if (m_valueItem != null)
			{
				m_valueItem.isEnabled = false;
			}

			m_ControlBtn.onClick.AddListener(Open);
		}

		/// <summary>
		/// Return curretn selected item data
		/// </summary>
		public ComboBoxItemData selectedData
		{
			// Throws if no value item was assigned or created by Create.
			get { return m_valueItem.itemData; }
		}

		//========================================================
		//
		// Static combo box create methods
		//
		//========================================================
		public static ComboBox<T1, T2> Create(Transform parent)
		{
			ComboBox<T1, T2> comboBox = Create();
			// Create has already logged why it failed, so this just passes the null on.
			if (comboBox == null) { return null; }

			comboBox.transform.SetParent(parent, false);

			return comboBox;
		}

		public static ComboBox<T1, T2> Create()
		{
			GameObject comboBoxPrefab = Resources.Load(PREFAB_PATH) as GameObject;
			if (comboBoxPrefab == null)
			{
				Debug.LogError("Can't load prefab from path " + PREFAB_PATH);
				return null;
			}

			GameObject comboBoxGo = Instantiate(comboBoxPrefab) as GameObject;

			ComboBox<T1, T2> comboBox = comboBoxGo.GetComponent<ComboBox<T1, T2>>();
			if (comboBox == null)
			{
				Debug.LogError("Prefab loaded from " + PREFAB_PATH + " doesn't contain ComboBox component");
				return null;
			}

			// When the prefab has no value item of its own, a copy of the item prefab is made to
			// show the current choice.
			if (comboBox.m_valueItem == null)
			{
				comboBox.m_valueItem = Instantiate(comboBox.m_itemPrefab) as T2;
				comboBox.m_valueItem.transform.SetParent(comboBox.m_valueItemContainer, false);
				comboBox.m_valueItem.isEnabled = false;
			}

			return comboBox;
		}

		//========================================================
		//
		// Methods
		//
		//========================================================
		/// <summary>
		/// Init ComboBox with values list
		/// </summary>
		public virtual void Initialize(T1[] itemsList)
		{
			// Clear removes any earlier items first, so calling this again replaces the list
			// instead of adding to it.
			Clear();

			foreach (T1 itemData in itemsList)
			{
				AddItem(itemData);
			}
		}

		/// <summary>
		/// Adds the item.
		/// </summary>
		/// <param name="itemData">Item data.</param>
		public virtual void AddItem(T1 itemData)
		{
			// The prefab must carry a T2 component. If it doesn't, the item is skipped with a
			// warning.
			T2 item = Instantiate(m_itemPrefab) as T2;
			if (item == null)
			{
				Debug.LogWarning("Can't retrieve combo bom item component from setted item prefab");
				return;
			}

			item.Initialize(itemData);
			item.OnClick += OnItemSelected;

			// adding item to itemsList and settup it's parent
			item.transform.SetParent(m_ItemContainer);
			item.transform.localScale = Vector3.one;
			m_items.Add(item);
		}

		/// <summary>
		/// Selects the item.
		/// </summary>
		/// <param name="index">Index.</param>
		public virtual void SelectItem(int index)
		{
			// An index outside 0 to Count-1 only logs a warning and selects nothing.
			if (index >= 0 && index < m_items.Count)
			{
				OnItemSelected(m_items[index]);
			}
			else
			{
				Debug.LogWarning("Can't fing item with index " + index + "in ComboBox " + this.GetType());
			}
		}

		/// <summary>
		/// Gets item which selected by coming from item itself 
		/// </summary>
		protected virtual void OnItemSelected(ComboBoxItem<T1> item)
		{
			// disabling all items in items list
			foreach (T2 items in m_items)
			{
				items.isSelected = false;
			}

			// marking current item as selected
			item.isSelected = true;

			// settuping and activate selected item
			m_valueItem.itemData = item.itemData;

			// calling delegate
			if (OnItemChanged != null)
			{
				OnItemChanged(m_valueItem.itemData);
			}

			// if container active - close it
			if (isCloseNeeded)
			{
				Close();
			}
		}

		//========================================================
		// Clear items list and remove itemsObjects
		//
		/// <summary>
		/// Clear this instance.
		/// </summary>
		protected virtual void Clear()
		{
			m_items.Clear();

			// Children are destroyed from last to first. Destroy takes effect at the end of the
			// frame, so the count does not change during the loop.
			for (int i = m_ItemContainer.childCount - 1; i >= 0; i--)
			{
				Destroy(m_ItemContainer.GetChild(i).gameObject);
			}
		}

		//========================================================
		// Switch items list
		//
		/// <summary>
		/// Open this instance.
		/// </summary>
		public virtual void Open()
		{
			// change control button action
			m_ControlBtn.onClick.RemoveListener(Open);
			m_ControlBtn.onClick.AddListener(Close);

			m_ItemContainer.gameObject.SetActive(true);

			// showing y scale animation
			var containerTransform = m_ItemContainer.transform;
			// The list starts flat at y scale 0 and grows to full height over m_openTime seconds.
			containerTransform.localScale = new Vector3(1, 0, 1);
			containerTransform.DOScaleY(1f, m_openTime);

			// rotate Combo drop down image
			m_ControlBtn.targetGraphic.rectTransform.Rotate(0, 0, 0);

			isCloseNeeded = true;
		}

		/// <summary>
		/// Close this instance.
		/// </summary>
		public virtual void Close()
		{
			print("closing combobox");

			// Close is put back to Open here, so the button opens the list again on the next
			// click.
			m_ControlBtn.onClick.RemoveListener(Close);
			// change control button action
			m_ControlBtn.onClick.AddListener(Open);

			var containerTransform = m_ItemContainer.transform;

			var tween = containerTransform.DOScaleY(0f, m_openTime);
			tween.OnComplete(() =>
			{
				// The list is deactivated only once the shrink animation ends, so it stays visible
				// while it shrinks.
				m_ItemContainer.gameObject.SetActive(false);
			});

			// rotate combo drop down image
			m_ControlBtn.targetGraphic.rectTransform.Rotate(0, 0, 180f);
		}

		void CloseeC()
		{
			m_ItemContainer.gameObject.SetActive(false);
		}


		public delegate void ItemDataActionDelegate(T1 itemData);
	}
}

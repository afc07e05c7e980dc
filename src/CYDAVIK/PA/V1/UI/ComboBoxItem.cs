/*
 * Defines the clickable entry of a combo box, which holds a typed data object and a selected flag.
 * A click on the entry's button toggles selection and then raises OnClick with the entry itself,
 * which the owning combo box handles. Setting isSelected or itemData goes through the virtual
 * Select and Initialize methods, so subclasses can restyle the entry or update its label.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// Component for ComboBox's item
	/// </summary>
	public class ComboBoxItem<T> : MonoBehaviour
		where T : ComboBoxItemData
	{
		//========================================================
		// Components
		[SerializeField]
		protected Button m_itemBtn;
		//========================================================

		bool m_isSelected = false;

		/// <summary>
		/// Holds the data that was last passed to Initialize, including null.
		/// </summary>
		private T m_itemData;

		// onClick action
		public event ComboBoxItemDelegate OnClick;

		// onSelect action
		public event ComboBoxItemDelegate OnSelect;

		//========================================================
		//
		// Properties
		//
		//========================================================
		public bool isSelected
		{
			get
			{
				return m_isSelected;
			}

			set
			{
				// Goes through Select, so setting the property also raises OnSelect and lets
				// subclasses restyle.
				Select(value);
			}
		}

		public bool isEnabled
		{
			get
			{
				return m_itemBtn.enabled;
			}

			set
			{
				// Turns only the Button component on or off; a disabled entry still shows its data
				// but ignores clicks, as with the combo box's value display.
				m_itemBtn.enabled = value;
			}
		}

		public T itemData
		{
			get
			{
				return m_itemData;
			}

			set
			{
				// Routes through the virtual Initialize, so subclasses refresh their visuals
				// whenever data is assigned.
				Initialize(value);
			}
		}

		//========================================================
		//
		// Unity
		//
		//========================================================
		protected virtual void Awake()
		{
			// Wired in Awake so clicks reach ItemClicked as soon as the entry exists.
			m_itemBtn.onClick.AddListener(ItemClicked);
		}

		//========================================================
		//
		// Event Hangling
		//
		//========================================================
		/// <summary>
		/// comboButton click handling
		/// </summary>
		protected virtual void ItemClicked()
		{
			// Selection is toggled before OnClick fires, so listeners see the new state; the combo
			// box handler then clears every entry and selects this one, so the entry ends up
			// selected even if the click toggled it off.
			Select(!isSelected);

			if (OnClick != null)
			{
				OnClick(this);
			}
		}

		/// <summary>
		/// Select action.
		/// </summary>
		protected virtual void Select(bool isItemSelected)
		{
			// The flag is stored before OnSelect fires, so handlers read the new value.
			m_isSelected = isItemSelected;

			if (OnSelect != null)
			{
				OnSelect(this);
			}
		}

		/// <summary>
		/// Initialize the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public virtual void Initialize(T data)
		{
			m_itemData = data;
		}

		protected T Convert(ComboBoxItemData data)
		{
			// The as cast gives null on a type mismatch; the error is logged and that null is
			// returned, so callers must check for it.
			T convertedData = data as T;
			if (convertedData == null)
			{
				Debug.LogError("Can't initialize " + GetType() + " with data type " + data.GetType());
			}

			return convertedData;
		}

		//========================================================
		// Delegate
		//
		public delegate void ComboBoxItemDelegate(ComboBoxItem<T> item);
	}
}

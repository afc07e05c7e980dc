/*
 * Draws a combo box entry as a text label and recolours its button background and label while it
 * is selected. Awake records the prefab colours, and Select switches between those and the
 * selected colours. Initialize copies the data's text into the label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// ComboBox item wich simply show text title 
	/// </summary>
	public class LabelComboBoxItem<T> : ComboBoxItem<T>
		where T : LabelComboboxItemData
	{
		//========================================================
		// Components
		[SerializeField]
		protected TextMeshProUGUI m_itemLabel;

		/// <summary>
		/// Background colour used while the item is selected.
		/// </summary>
		[SerializeField]
		protected Color32 m_selectedBgColor = (Color32)Color.white;

		/// <summary>
		/// Label colour used while the item is selected.
		/// </summary>
		[SerializeField]
		protected Color32 m_selectedTextColor = (Color32)Color.black;
		//========================================================

		Color32 m_originBgColor;
		/// <summary>
		/// The prefab colours saved in Awake and restored on deselect.
		/// </summary>
		Color32 m_originTextColor;

		//========================================================
		//
		// MONO
		//
		//========================================================
		protected override void Awake()
		{
			base.Awake();

			// Captured after base.Awake, before any selection has changed the colours.
			m_originBgColor = (Color32)(m_itemBtn.image.color);
			m_originTextColor = (Color32)(m_itemLabel.color);
		}

		protected override void Select(bool isSelected)
		{
			base.Select(isSelected);
			// base.Select runs first, so OnSelect listeners fire before the colours change.
			m_itemBtn.image.color = isSelected ? m_selectedBgColor : m_originBgColor;
			m_itemLabel.color = isSelected ? m_selectedTextColor : m_originTextColor;
		}

		/// <summary>
		/// Initialize the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		public override void Initialize(T data)
		{
			// The base call stores the data even when it is null; a null value only leaves the
			// label unchanged.
			base.Initialize(data);
			var itemData = data as T;
			if(data == null )
			{
				return;
			}
			m_itemLabel.text = itemData.text;
		}
	}
}

/*
 * Profile combo box entry that adds a panel shown only while the entry is selected, on top of the
 * label item's colour change. Initialize shows the profile's display name in the label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class ProfileComboBoxItem : LabelComboBoxItem<ProfileComboboxItemData>
	{
		[SerializeField]
		private GameObject m_hiddenPanel;

		public override void Initialize(ProfileComboboxItemData data)
		{
			// The base call already sets the label from the data's text, so the label ends up the
			// same.
			base.Initialize(data);
			var itemData = data as ProfileComboboxItemData;
			if (data == null)
			{
				return;
			}
			m_itemLabel.text = itemData.text;
		}

		protected override void Select(bool isSelected)
		{
			base.Select(isSelected);
			// Runs after the colour change in the base Select.
			m_hiddenPanel.SetActive(isSelected);
		}
	}
}

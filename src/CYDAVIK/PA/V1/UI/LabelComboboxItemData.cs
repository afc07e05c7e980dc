namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// Simple data provider 
	/// </summary>
	public class LabelComboboxItemData : ComboBoxItemData
	{
		/// <summary>
		/// The text shown as the item's label.
		/// </summary>
		public string text;

		public LabelComboboxItemData(string itemText)
		{
			text = itemText;
		}
	}
}

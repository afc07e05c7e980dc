/*
 * Pairs a profile id with the display name a profile combo box entry shows.
 */
namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// Simple data provider 
	/// </summary>
	public class ProfileComboboxItemData : LabelComboboxItemData
	{
		/// <summary>
		/// The id that goes with the entry; the label shows only the name passed to the base class.
		/// </summary>
		public string userId;

		public ProfileComboboxItemData(string id, string name)
			: base(name)
		{
			// The name argument becomes the base text shown in the label.
			userId = id;
		}
	}
}

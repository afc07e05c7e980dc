namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// Simple data provider 
	/// </summary>
	public class ComboBoxItemData
	{
	}
}

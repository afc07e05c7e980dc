using CYDAVIK.Core.Animations.V1;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Analytics;

/// <summary>
/// Subpage
/// Class including all necessary data for a subpage.
/// </summary>
public interface ISubpage
{ 
	/// <summary>
	/// Init this subpage with related data.
	/// </summary>
	/// <param name="p_payload">Payload.</param>
	void Initialize(BasicsSubpageInfoPayload p_payload); 
	/// <summary>
	/// Set the content of this subpage.
	/// </summary>
	/// <param name="p_list">P_list.</param>
	void SetContent(IList<BasicsSubpageContent> p_list);
	/// <summary>
	/// Sets the title string.
	/// </summary>
	/// <param name="p_title">P_title.</param>
	void SetTitleString(string p_title);
}

using System;
using CYDAVIK.Core.V1.UI;
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// Tells a parent who is not a member that assigning lessons needs full access, with a button to
	/// become a member and one to close.
	/// </summary>
	public class MembershipModal : Modal
	{
		public const string PREFAB_NAME = "MembershipModal";
		public const string FULL_ACCESS_MEMEBER_TEXT = "Assigning lessons is for members with full access. Would you like to become a member?";

		public class Parameters
		{
			public Action m_acceptCallback;
			public Action m_cancelCallback;
		}

		public static MembershipModal Create(UILayer uiLayer, Parameters parameters)
		{
			GameObject go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			go.transform.SetParent(uiLayer.modalCanvas.transform, false);
			MembershipModal modal = go.GetComponent<MembershipModal>();
			modal.m_message.text = FULL_ACCESS_MEMEBER_TEXT;
			modal.Accept += () => { if (parameters.m_acceptCallback != null) parameters.m_acceptCallback(); };
			modal.Cancel += () => { if (parameters.m_cancelCallback != null) parameters.m_cancelCallback(); };
			modal.Hide();
			return modal;
		}
	}
}

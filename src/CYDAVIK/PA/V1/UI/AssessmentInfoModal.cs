/*
 * Builds an informational modal from a prefab on the UI layer's modal canvas. The accept button is
 * wired to the base modal's accept handling, and the caller's accept and cancel callbacks are
 * stored. The message passes through ParseMarkup before display, and the modal starts hidden, so
 * the caller must show it.
 */
using System;
using CYDAVIK.PA.V1.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class AssessmentInfoModal : CYDAVIK.Core.V1.UI.Modal
    {
        #region Fields

        [SerializeField]
        protected Button m_cancelButton;

        [SerializeField]
        private TextMeshProUGUI m_messageText;

        #endregion
        #region Class methods
        
        private static readonly string PREFAB_NAME = "AssessmentInfoModal";

        internal override void Awake()
        {
            base.Awake();

            // The cancel button is wired here, once per instance; the accept button is wired in
            // Create instead.
            m_cancelButton.onClick.AddListener(OnCancelButton);
        }

        public static AssessmentInfoModal Create(Core.V1.UI.UILayer uiLayer, Parameters param)
        {
            GameObject obj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;

            AssessmentInfoModal modal = obj.GetComponent<AssessmentInfoModal>();

            obj.transform.SetParent(uiLayer.modalCanvas.transform, false);

            modal.m_acceptButton.onClick.AddListener(modal.OnAcceptButton);
            modal.Accept = param.m_acceptCallback;
            modal.Cancel = param.m_cancelCallback;
            modal.m_messageText.text = param.m_message.ParseMarkup();

            // Hidden right after setup; showing it is left to the caller.
            modal.Hide();

            return modal;
        }

        #endregion

        #region Helper class

        public class Parameters
        {
            public string m_title;
            public string m_message;
            public Action m_acceptCallback;
            public Action m_cancelCallback;
        }

        #endregion
    }
}

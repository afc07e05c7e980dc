using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
    /// <summary>
    /// Base of the popups: shown and hidden on the modal canvas; accept and cancel run their
    /// callbacks and close it. Losing focus (hidden or closed) is reported to the UI layer.
    /// </summary>
    public class Modal : MonoBehaviour
    {
        public TextButton m_acceptButton;
        public Text m_title;
        public Text m_message;
        public TextMeshProUGUI m_titlePro;
        public TextMeshProUGUI m_messagePro;

        public Action Accept;
        public Action Cancel;

        public event Action LoseFocus;

        /// <summary>The accept button closes the modal through OnAcceptButton.</summary>
        internal virtual void Awake()
        {
            if (m_acceptButton != null)
            {
                m_acceptButton.onClick.AddListener(OnAcceptButton);
            }
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
            OnLoseFocus();
        }

        public virtual void Close()
        {
            OnLoseFocus();
            Destroy(gameObject);
        }

        public virtual void OnAcceptButton()
        {
            if (Accept != null)
            {
                Accept();
            }
            Close();
        }

        public virtual void OnCancelButton()
        {
            if (Cancel != null)
            {
                Cancel();
            }
            Close();
        }

        private void OnLoseFocus()
        {
            if (LoseFocus != null)
            {
                LoseFocus();
            }
        }
    }
}

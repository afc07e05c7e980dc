/*
 * Modal popup loaded from the Resources prefab "CancelSkillPopup" and parented to a UI layer's
 * modal canvas. Create takes optional accept and cancel callbacks from a Parameters object and
 * hides the popup; Start then calls Show. Find and Remove locate the popup by its GameObject name,
 * which Create sets to the prefab name so the lookup matches.
 */
using System;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class CancelSkillPopup : Modal
    {
        private const string PREFAB_NAME = "CancelSkillPopup";

        [SerializeField]
        protected Button m_cancelButton;
        [SerializeField]
        protected Button m_closeButton;

        /// <summary>
        /// Callbacks handed to Create through its untyped parameters argument. A null entry leaves
        /// the modal's existing callback as it was.
        /// </summary>
        public class Parameters
        {
            public Action m_acceptCallback;
            public Action m_cancelCallback;
        }

        public static CancelSkillPopup Create(UILayer uiLayer, object parameters)
        {
            var cancelSkillPopupGameObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(PREFAB_NAME));
            cancelSkillPopupGameObj.name = PREFAB_NAME;
            var cancelSkillPopup = cancelSkillPopupGameObj.GetComponent<CancelSkillPopup>();
            cancelSkillPopupGameObj.transform.SetParent(uiLayer.modalCanvas.transform, false);

            if (parameters != null)
            {
                var param = parameters as CancelSkillPopup.Parameters;
                if(param.m_acceptCallback!=null) cancelSkillPopup.Accept = param.m_acceptCallback;
                if(param.m_cancelCallback!=null) cancelSkillPopup.Cancel = param.m_cancelCallback;
            }

            cancelSkillPopup.Hide();

            return cancelSkillPopup;
        }

        public static CancelSkillPopup Find()
        {
            // GameObject.Find returns only active objects, so a popup whose GameObject is inactive
            // is not found and Remove does nothing.
            var cancelSkillPopupGameObj = GameObject.Find(PREFAB_NAME);
            CancelSkillPopup result = null;
            if (cancelSkillPopupGameObj != null)
            {
                result = cancelSkillPopupGameObj.GetComponent<CancelSkillPopup>();
            }
            return result;
        }

        public static void Remove()
        {
            var cancelSkillPopup = CancelSkillPopup.Find();
            if (cancelSkillPopup != null)
            {
                cancelSkillPopup.Close();
            }
        }

        /// <summary>
        /// Both buttons only close the popup. Alpha starts at 0, so the popup stays invisible until
        /// it is shown.
        /// </summary>
        private new void Awake()
        {
            base.Awake();
            m_cancelButton.onClick.AddListener(Close);
            m_closeButton.onClick.AddListener(Close);
            this.GetComponent<CanvasGroup>().alpha = 0;

        }

        // Use this for initialization
        private void Start()
        {
            Show();
        }
    }
}

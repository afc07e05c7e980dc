/*
 * Root UI layer that renames its own GameObject in Awake so the static Find can look it up by
 * name, dims a modal canvas while a Modal has focus, and creates a rotation gizmo on first use.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CYDAVIK.Core.V1.UI
{
	public class UILayer : MonoBehaviour {
		
		public static readonly string CONTAINER_NAME = "UILayer";


		[SerializeField]
		private GameObject m_modalCanvas;

		[SerializeField]
		private Button m_backButton;

		public GameObject modalCanvas
		{
			get{ return m_modalCanvas; }
		}
	
		protected RotationGizmo m_rotationGizmo;
		/// <summary>
		/// Built by RotationGizmo.Create on first read and reused on every later read.
		/// </summary>
		public RotationGizmo rotationGizmo
		{
			get{
				if (m_rotationGizmo == null) {
					m_rotationGizmo = RotationGizmo.Create();
				}
				return m_rotationGizmo;
			}
		}

	
		/// <summary>
		/// Returns null when no active object named CONTAINER_NAME exists or it has no UILayer.
		/// </summary>
		public static UILayer Find()
		{
			GameObject container = GameObject.Find(UILayer.CONTAINER_NAME);
			UILayer result = null;

			if(container != null)
			{
				result = container.GetComponent<UILayer>();
			}
			return result;
		}

		/// <summary>
		/// Each call adds another LoseFocus handler, and OnModalDisable hides the canvas when the
		/// modal loses focus.
		/// </summary>
		public void ShowModal( Modal modal )
		{
			m_modalCanvas.SetActive(true);
			modal.LoseFocus += OnModalDisable;
		}

		public void ShowModal( Modal modal, float delay ){
			StartCoroutine (ModalDelay (delay, modal, ShowModal));
		}

		/// <summary>
		/// After t seconds this calls modal.Show and then the action; ShowModal(modal, delay)
		/// passes the one-argument ShowModal as that action.
		/// </summary>
		public IEnumerator ModalDelay( float t, Modal modal, System.Action<Modal> action ){
			yield return new WaitForSeconds (t);
			if (action != null) {
				modal.Show ();
				action.Invoke (modal);
			}
		}







		private void Awake()
		{
			if (m_backButton != null)
			{
				m_backButton.onClick.AddListener(OnClick);
			}

			gameObject.name = UILayer.CONTAINER_NAME;
			m_modalCanvas.SetActive (false);
		}

		/// <summary>
		/// From scene 0 this requests scene 1, and from scene 1 it requests scene 0.
		/// </summary>
		private void OnClick(){
			if (Application.loadedLevel == 0)
				Application.LoadLevel (1);
			if(Application.loadedLevel == 1)
				Application.LoadLevel (0);
		}

		private void OnModalDisable()
		{
			m_modalCanvas.SetActive(false);
		}
	}
}

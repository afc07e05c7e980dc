/*
 * Specialises the generic combo box for profile entries, with its own prefab path and its own
 * factory. Open and Close animate the parent of the item container rather than the container
 * itself. A deselect panel is shown only while the list is fully open. The isInAction flag makes
 * Close ignore repeat calls until its closing tween has finished.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// The base OnItemSelected is used unchanged; it closes the list after a pick because Open sets
	/// isCloseNeeded.
	/// </summary>
	public class ProfileComboBox : ComboBox<ProfileComboboxItemData, ProfileComboBoxItem>
	{
		//========================================================
		// Components
		[SerializeField]
		private GameObject m_deselectPanel;
		//========================================================
		public static new readonly string PREFAB_PATH = "ProfileComboBox";

		/// <summary>
		/// Set for the length of the closing tween; Open and Close both return early while it is
		/// set.
		/// </summary>
		bool isInAction = false;

		//========================================================
		// Static
		//
		//========================================================
		void Awake()
		{
			var containerTransform = m_ItemContainer.transform.parent;
		}

		public static new ProfileComboBox Create(Transform parent)
		{
			// Resolves to the parameterless Create here, not the base one, so the profile prefab
			// and type are used.
			ProfileComboBox comboBox = Create();
			if (comboBox == null)
				return null;

			comboBox.transform.SetParent(parent, false);

			return comboBox;
		}

		public static new ProfileComboBox Create()
		{
			GameObject comboBoxPrefab = Resources.Load(PREFAB_PATH) as GameObject;
			if (comboBoxPrefab == null)
			{
				Debug.LogError("Can't load prefab from path " + PREFAB_PATH);
				return null;
			}

			GameObject comboBoxGo = Instantiate(comboBoxPrefab) as GameObject;

			ProfileComboBox comboBox = comboBoxGo.GetComponent<ProfileComboBox>();
			if (comboBox == null)
			{
				Debug.LogError("Prefab loaded from " + PREFAB_PATH + " doesn't contain ComboBox component");
				return null;
			}

			// Builds the value display from the item prefab when none is assigned, disabled so it
			// cannot be clicked.
			if (comboBox.m_valueItem == null)
			{
				comboBox.m_valueItem = Instantiate(comboBox.m_itemPrefab) as ProfileComboBoxItem;
				comboBox.m_valueItem.transform.SetParent(comboBox.m_valueItemContainer, false);
				comboBox.m_valueItem.isEnabled = false;
			}

			return comboBox;
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		protected override void Start()
		{
			// Hides the whole dropdown panel, the container's parent, at start, matching what Open
			// and Close animate.
			m_ItemContainer.transform.parent.gameObject.SetActive(false);

			if (m_valueItem != null)
				m_valueItem.isEnabled = false;

			m_ControlBtn.onClick.AddListener(Open);
			// The deselect panel stays hidden until an open animation completes.
			if (m_deselectPanel != null)
				m_deselectPanel.SetActive(false);
		}

		//========================================================
		// Switch items list
		//
		/// <summary>
		/// Open this instance.
		/// </summary>
		public override void Open()
		{
			if (isInAction)
				return;

			// change control button action
			m_ControlBtn.onClick.RemoveListener(Open);
			// The control button now closes the list; Close reverses this swap.
			m_ControlBtn.onClick.AddListener(Close);

			var containerTransform = m_ItemContainer.transform.parent;
			containerTransform.gameObject.SetActive(true);
			// Grows from zero height to full over m_openTime seconds.
			containerTransform.localScale = new Vector3(1, 0, 1);
			var tween = containerTransform.DOScaleY(1f, m_openTime);
			// The deselect panel appears only once the list is fully open.
			tween.OnComplete(() =>
			{
				isInAction = false;
				if (m_deselectPanel != null)
					m_deselectPanel.SetActive(true);
			});

			// rotate Combo drop down image
			m_ControlBtn.targetGraphic.rectTransform.Rotate(0, 0, 90);

			// Tells the base selection handler to close the list after a pick.
			isCloseNeeded = true;
		}

		/// <summary>
		/// Close this instance.
		/// </summary>
		public override void Close()
		{
			if (isInAction)
				return;

			// Blocks further Close and Open calls until the tween finishes.
			isInAction = true;
			// change control button action
			m_ControlBtn.onClick.RemoveListener(Close);
			m_ControlBtn.onClick.AddListener(Open);

			// The deselect panel is hidden at once, before the list shrinks.
			if (m_deselectPanel != null)
				m_deselectPanel.SetActive(false);

			var containerTransform = m_ItemContainer.transform.parent;

			var tween = containerTransform.DOScaleY(0f, m_openTime);
			tween.OnComplete(() =>
			{
				containerTransform.gameObject.SetActive(false);
				// Only here, after the panel is hidden, is the combo box ready for another Open.
				isInAction = false;
			});

			// rotate combo drop down image
			m_ControlBtn.targetGraphic.rectTransform.Rotate(0, 0, -90);
		}

		void CloseeC()
		{
			isInAction = false;
			if (m_deselectPanel != null)
				m_deselectPanel.SetActive(true);
		}
	}
}

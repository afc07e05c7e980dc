/*
 * Shows the selected drawing tool as a child object of this view, which jumps to and follows the
 * pointer while it is pressed. Command handlers choose a tool container, a tool index, a colour
 * and a hand. The container, colour and hand are stored and applied when the SelectToolOC handler
 * builds a new tool object, so a container must be selected before the tool for it to take effect.
 * When hide-on-finger-up is set, the tool is visible only between press and release. isBlocked
 * drops all pointer input.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Logger.Core.Unity;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Doodle
{
	public class ActiveToolView : MonoBehaviour,	IMonoListener<SelectToolOC>,
	IMonoListener<SelectColorOC>,
	IMonoListener<SelectToolContainerOC>, 
	IMonoListener<SwapHandOC>
	{
		/// <summary>
		/// Set in Awake, so with several instances this holds the one that woke last.
		/// </summary>
		public static ActiveToolView instance {get; private set;}
		
		[SerializeField]
		private List<ActiveToolPrefabsContainer> m_toolPrefabContainers;
		/// <summary>
		/// When true, StartDraw shows the tool object and EndDraw hides it.
		/// </summary>
		[SerializeField]
		private bool m_needHideWhenFingerUp = false;
		[SerializeField]
		private GameObject m_defaultToolPrefab;
		
		public bool isBlocked{get; set;}
		
		protected Vector3 m_startPosition;
		protected Vector3 m_currentPosition;
		
		private Transform m_myTransform;		
		private bool m_pointerDown = false;
		
		private bool m_isLeftHand = false;
		/// <summary>
		/// Destroyed and rebuilt on every tool selection rather than reused.
		/// </summary>
		private GameObject m_changeableToolObject;
		private ActiveToolPrefabsContainer m_currentToolsContainer;
		private Material m_toolMaterial;
		private Color m_toolColor;
		
		private Transform m_hotSpot;
		
		public Transform hotSpot
		{
			get
			{
				// Logs when no tool has been built yet, but still returns null.
				if(m_hotSpot == null)
				{
					Debug.LogError("There is no hotspot in the active tool object, it is null");
				}
				return m_hotSpot;
			}
		}
		
		void Awake()
		{
			instance = this;
		}
		public void SetActiveHideWhenFingerUp(bool state)
		{
			m_needHideWhenFingerUp = state;
		}
		
		protected virtual void StartDraw(PointerEventData data)
		{
			// m_myTransform stays null until the first press, and DrawWhenDrag only uses it after
			// m_pointerDown has been set here.
			m_myTransform = transform;
			
			// Records where the view sat before it jumps to the pointer.
			m_startPosition = m_myTransform.position;
			
			m_myTransform.position = data.position;
			
			m_pointerDown = true;
			
			if(m_needHideWhenFingerUp && m_changeableToolObject != null)
			{
				m_changeableToolObject.SetActive(true);
			}
		}
		
		
		protected virtual void DrawWhenDrag(PointerEventData data)
		{
			// A drag whose press never reached StartDraw, for example because the view was blocked
			// at that moment, does not move the view.
			if (!m_pointerDown)
			{
				return;
			}
			
			m_myTransform.position = data.position;
		}
		
		protected virtual void EndDraw(PointerEventData data)
		{
			if(m_needHideWhenFingerUp && m_changeableToolObject != null)
			{
				m_changeableToolObject.SetActive(false);
			}
			m_pointerDown = false;
		}
		
		#region event system
		public virtual void OnPointerDown(PointerEventData data)
		{
			if(isBlocked)
			{
				return;
			}
			StartDraw(data); 
		}
		
		// Called when the mouse is moved whilst the left button is down.
		public virtual void OnDrag(PointerEventData data)
		{
			if(isBlocked)
			{
				return;
			}
			DrawWhenDrag(data);
		}
		
		// Called when the left mouse button is released.
		public virtual void OnPointerUp(PointerEventData data)
		{
			if(isBlocked)
			{
				return;
			}
			EndDraw(data);
		}
		#endregion
		
		#region ocs
		public virtual float HandleOC(SelectToolContainerOC command)
		{
			// Out-of-range ids fall back to null, which makes the next SelectToolOC use the
			// default prefab. For example, with three containers, id 3 falls back.
			if(command.selectedToolContainer.id >= 0 && command.selectedToolContainer.id < m_toolPrefabContainers.Count)
			{
				m_currentToolsContainer = m_toolPrefabContainers[command.selectedToolContainer.id];
			}
			else
			{
				Debug.LogWarning("Use defaul tool, because container with id"
				                 +command.selectedToolContainer.id+" not found");
				m_currentToolsContainer = null;
			}
			
			return 0;
		}
		
		public virtual float HandleOC(SwapHandOC command)
		{
			m_isLeftHand = command.isLeftHand;
			if(m_changeableToolObject != null)
			{
				// A negative x scale mirrors the tool for the left hand; tools built later get the
				// same scale.
				m_changeableToolObject.transform.localScale = new Vector3(m_isLeftHand ? -1 : 1, 1, 1);
			}
			return 0;
		}
		
		public virtual float HandleOC(SelectColorOC command)
		{			
			// Stored so that a tool built later is tinted with this colour even when no material
			// exists yet.
			m_toolColor = command.newColor;
			if(m_toolMaterial != null)
			{
				m_toolMaterial.SetColor("_Color", command.newColor);
			}
			return 0;
		}		
		
		public virtual float HandleOC(SelectToolOC command)
		{	
			// Keeps the old tool's visibility, so a hidden tool stays hidden after the swap; with
			// no previous tool the new one starts visible.
			bool state = true;
			if(m_changeableToolObject != null)
			{
				state = m_changeableToolObject.activeSelf;
				Destroy(m_changeableToolObject);
				m_changeableToolObject = null;
			}
			GameObject changeableToolObjectPrefab;
			if(m_currentToolsContainer == null)
			{
				changeableToolObjectPrefab = m_defaultToolPrefab;
			}
			else if(command.activeTool.id >= 0 && command.activeTool.id < m_currentToolsContainer.m_activeToolPrefabContainer.Count)
			{				
				changeableToolObjectPrefab = m_currentToolsContainer.m_activeToolPrefabContainer[command.activeTool.id];
			}
			else
			{
				changeableToolObjectPrefab = m_defaultToolPrefab;
				Debug.LogError("Use defaul tool, because activeTool with id" +command.activeTool.id+" not found");
			}
			
			// The old tool has already been destroyed, so without a prefab no tool object remains.
			if(changeableToolObjectPrefab == null)
			{
				return 0;
			}
			
			m_changeableToolObject = Instantiate(changeableToolObjectPrefab) as GameObject;
			
			m_changeableToolObject.transform.SetParent(transform);
			// Placed at the view's origin so that it moves with the pointer.
			m_changeableToolObject.transform.localPosition = new Vector3(0, 0, 0);
			m_changeableToolObject.transform.localScale = new Vector3(m_isLeftHand ? -1 : 1, 1, 1);

			var image = m_changeableToolObject.GetComponentInChildren<Image>();
			if(image != null)
			{
				m_toolMaterial = image.material;
				if(m_toolMaterial != null)
				{
					// Applies the colour stored by the last SelectColorOC, so a colour chosen
					// before the tool carries over to it.
					m_toolMaterial.SetColor("_Color", m_toolColor);
				}
			} 
			else
			{
				Debug.LogError("There is no image component in the active tool object");
			}
			
			// Without a child named "HotSpot", the tool's own transform serves as the hotspot.
			var hotSpot = m_changeableToolObject.transform.FindChild("HotSpot");
			if(hotSpot == null)
			{
				m_hotSpot = m_changeableToolObject.transform;
				Debug.LogError("There is no hotspot in the active tool object");
			}
			else
			{
				m_hotSpot = hotSpot;
			}
			
			if(!state)
			{
				// Restores the hidden state captured before the old tool was destroyed.
				m_changeableToolObject.SetActive(false);
			}
			
			return 0f;
		}	
		#endregion
	}
	
	[System.Serializable]
	public class ActiveToolPrefabsContainer
	{
		public List<GameObject> m_activeToolPrefabContainer;	
	}
}

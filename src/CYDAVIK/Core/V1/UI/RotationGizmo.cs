/*
 * Rotates or moves a target UI piece by pointer gestures on a gizmo. Awake wires pointer down, up,
 * click and deselect into an EventTrigger. A press records the screen centre of the gizmo graphic,
 * and OnBeginDrag measures the press against it: near the centre the drag moves the piece through
 * BeginMove, Move and EndMove, otherwise InputIsDown and InputIsHeld turn the gizmo. Release ends
 * the gesture and raises RotationEnd. Set or SetToChunk place and select the gizmo over a target,
 * and Deselect hides it when selection leaves it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	public class RotationGizmo : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
	{
		private enum RotationModeType
		{
			SNAP,
			FREE,
		}

		public delegate void DragDelegate(BaseEventData pointerEvent);
		public delegate void RotationActionDelegate(Transform currentTransform);
		public delegate void RotationActionPointerDelegate(BaseEventData pointerEvent);
		public delegate void RotationEndDelegate(Transform finalTransform);
		public delegate void SoundEventDelegate(GameObject sender);

		public delegate void GizmoDeselectedDelegate();

		/// <summary>
		/// Create loads the prefab from a Resources folder under this name.
		/// </summary>
		public static readonly string PREFAB_NAME = "RotationGizmo";

		public event DragDelegate Drag;
		public event DragDelegate Click;

		public event RotationActionDelegate RotationStart;
		public event RotationActionDelegate Rotate;
		public event RotationEndDelegate RotationEnd;

		public event GizmoDeselectedDelegate Deselected;

		public event SoundEventDelegate ConfirmSound;
		public event RotationActionPointerDelegate RotationFail;
		public event SoundEventDelegate SelectSound;
		public event SoundEventDelegate DeselectSound;

		// Piece start move
		public delegate void BeginMoveDelegate(PointerEventData pointerData);
		public event BeginMoveDelegate BeginMove;

		// Piece move
		public delegate void MoveDelegate(PointerEventData pointerData);
		public event MoveDelegate Move;

		// Piece drop
		public delegate void EndMoveDelegate(PointerEventData pointerData);
		public event EndMoveDelegate EndMove;

		/// <summary>
		/// Screen position of the gizmo at drag start; InputIsHeld measures pointer angles from it,
		/// so InputIsDown must run first.
		/// </summary>
		private Vector2 m_pos;

		[SerializeField]
		private UnityEngine.UI.Graphic m_gizmoGraphic;
		[SerializeField]
		private UnityEngine.UI.Image m_thumbImage;
		[SerializeField]
		private float m_rotationSensitivity;
		/// <summary>
		/// Degrees turned in the current drag, relative to m_originalRotation; OnEndDrag sets it
		/// back to 0.
		/// </summary>
		private float m_rotationAngle;
		/// <summary>
		/// Radians; the pointer angle at drag start, less any rotation already in progress.
		/// </summary>
		private float m_startAngle;

		private bool m_gizmoBeingHeld;
		private bool m_isPieceDraggable;

		private RectTransform m_gizmoTarget;
		private Quaternion m_originalRotation;

		private DragItem m_parentDragItem;

		/*	CHUNK DEPENDENCIES	*/
		#region Chunk Puzzle Dependencies
		protected Component m_chunkComponent;

		private IBeginDragHandler m_parentBeginDragHandler;
		protected IDragHandler m_parentDragHandler;
		protected IEndDragHandler m_parentEndDragHandler;
		#endregion

		private Vector2 m_center;
		/// <summary>
		/// In screen pixels, compared with the distance from m_center in OnBeginDrag.
		/// </summary>
		private float m_openRadius = 8;

		public void Initialize(GameObject target)
		{
			if (target != null)
			{
				m_gizmoTarget = target.GetComponent<RectTransform>();
			}

			gameObject.SetActive(true);
		}

		void Awake()
		{
			InitEventsSystem();
		}

		private void Start()
		{
			m_originalRotation = gameObject.transform.rotation;

			// This is a global input setting, so it turns off multi-touch for the whole
			// application, not just this gizmo.
			UnityEngine.Input.multiTouchEnabled = false;
		}

		public static RotationGizmo Create()
		{
			GameObject rotationGizmoGo = UnityEngine.Object.Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			RotationGizmo rotationGizmo = rotationGizmoGo.GetComponent<RotationGizmo>();
			return rotationGizmo;
		}

		private void InitEventsSystem()
		{
			EventTrigger eventTrigger = gameObject.GetComponent<EventTrigger>();
			if (eventTrigger == null)
				eventTrigger = gameObject.AddComponent<EventTrigger>();

			// The list must exist before AddEventTrigger appends to it.
			if (null == eventTrigger.delegates)
				eventTrigger.delegates = new System.Collections.Generic.List<EventTrigger.Entry>();

			AddEventTrigger(eventTrigger, OnPress, UnityEngine.EventSystems.EventTriggerType.PointerDown);
			AddEventTrigger(eventTrigger, OnRelease, UnityEngine.EventSystems.EventTriggerType.PointerUp);
			AddEventTrigger(eventTrigger, OnSelect, UnityEngine.EventSystems.EventTriggerType.PointerClick);
			AddEventTrigger(eventTrigger, OnDeselect, UnityEngine.EventSystems.EventTriggerType.Deselect);

			// Drag.Invoke binds the handlers subscribed at this moment, so handlers added to Drag
			// after Awake are not wired to the trigger.
			if (null != Drag)
			{
				AddEventTrigger(eventTrigger, Drag.Invoke, UnityEngine.EventSystems.EventTriggerType.Drag);
			}
		}

		/// <summary>
		/// Each call appends a new entry, so registering the same type twice makes the action run
		/// twice.
		/// </summary>
		public void AddEventTrigger(EventTrigger eventTrigger, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
		{
			EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
			trigger.AddListener(action);
			EventTrigger.Entry entry = new EventTrigger.Entry
			{
				callback = trigger,
				eventID = triggerType
			};
			eventTrigger.delegates.Add(entry);
		}

		private void OnSelect(BaseEventData eventData)
		{
			//Senario 3.
			if (null != Click)
			{
				Click(eventData);
			}

			if (null != SelectSound)
			{
				SelectSound(gameObject);
			}

			Select();
		}

		private void OnDeselect(BaseEventData eventData)
		{
			if (null != DeselectSound)
			{
				DeselectSound(gameObject);
			}

			Deselect();
		}

		private void OnPress(BaseEventData eventData)
		{
			// The graphic's local rect centre is taken through the gizmo transform into world
			// space and then through the main camera into screen pixels; OnBeginDrag needs this
			// value, so the press must come first.
			m_center = Camera.main.WorldToScreenPoint(transform.TransformPoint(m_gizmoGraphic.rectTransform.rect.center));

			// RotationStart fires once per hold, since only Release clears m_gizmoBeingHeld.
			if (!m_gizmoBeingHeld)
			{
				//Senario 2.
				if (null != RotationStart)
				{
					RotationStart(gameObject.transform);
				}
			}
			m_gizmoBeingHeld = true;
		}

		public void OnBeginDrag(PointerEventData ped)
		{
			// With m_openRadius 8 a press within 8 screen pixels of the centre moves the piece
			// instead of rotating it.
			float distance = Mathf.Sqrt(Mathf.Pow(ped.pressPosition.x - m_center.x, 2) + Mathf.Pow(ped.pressPosition.y - m_center.y, 2));
			float radius = m_openRadius;

			// A press exactly on the radius counts as a move.
			m_isPieceDraggable = (distance <= radius);

			if (m_isPieceDraggable)
			{
				//	Initiate piece move?
				if (BeginMove != null)
				{
					BeginMove(ped);
				}

				// Both images stay hidden for the whole move; ResetPieceDragging turns them back
				// on.
				m_gizmoGraphic.enabled = false;
				m_thumbImage.enabled = false;
				return;
			}

			InputIsDown(ped);
		}

		public void OnDrag(PointerEventData ped)
		{
			if (m_isPieceDraggable)
			{
				if (Move != null)
				{
					Move(ped);
				}

				return;
			}

			InputIsHeld(ped);

			//Senario 4.
			if (null != Rotate)
			{
				Rotate(m_gizmoGraphic.transform);
			}
		}

		public void OnEndDrag(PointerEventData ped)
		{
			// Zeroing here means the next InputIsDown starts from the gizmo's current rotation
			// rather than adding to an old angle.
			m_rotationAngle = 0;
			m_startAngle = 0;
		}

		private void ResetPieceDragging()
		{
			gameObject.transform.position = m_gizmoTarget.gameObject.transform.position;
			m_rotationAngle = 0;
			m_startAngle = 0;
			m_chunkComponent = null;
			m_parentBeginDragHandler = null;
			m_parentDragHandler = null;
			m_parentEndDragHandler = null;
			m_thumbImage.enabled = true;
			m_gizmoGraphic.enabled = true;
			m_isPieceDraggable = false;
		}

		public void InputIsDown(PointerEventData eventData)
		{
			//Version 1.
			m_pos = gameObject.transform.position;
			m_pos = Camera.main.WorldToScreenPoint(m_pos);

			var u = eventData.position - m_pos;

			m_originalRotation = gameObject.transform.rotation;
			// Example: pointer offset (10, 10) from m_pos with m_rotationAngle 0 gives a start
			// angle of about 0.785 rad (45°).
			m_startAngle = Mathf.Atan2(u.y, u.x) - m_rotationAngle * Mathf.Deg2Rad;
		}

		public void InputIsHeld(PointerEventData eventData)
		{
			//Version 1.
			var u = eventData.position - m_pos;

			// Continuing the example, a pointer offset of (-10, 10) gives 135° minus 45°, so
			// m_rotationAngle becomes 90°.
			m_rotationAngle = (Mathf.Atan2(u.y, u.x) - m_startAngle) * Mathf.Rad2Deg;
			var q = Quaternion.AngleAxis(m_rotationAngle, transform.forward);

			// The quaternion is reduced to its Z Euler angle, so the drag only turns the gizmo
			// about Z, applied on top of the rotation recorded at drag start.
			q.y = 0;
			q.eulerAngles = new Vector3(0, 0, q.eulerAngles.z);

			gameObject.transform.rotation = m_originalRotation * q;

			//If not pressing the gizmo, meaning you didn't click the rotation control knob that's outside the gizmo (corner buttons should cancel out this logic)
			if (!m_gizmoGraphic.enabled)
			{
				//Senario 6.
				if (RotationFail != null)
				{
					RotationFail(eventData);
				}
			}
		}

		private void OnRelease(BaseEventData eventData)
		{
			Release(eventData);
		}

		private void Release(BaseEventData eventData)
		{
			PointerEventData ped = eventData as PointerEventData;

			// After a drag, the release point is fed through OnDrag once more so the last pointer
			// position is applied before the end events fire.
			if (ped.dragging)
			{
				OnDrag(ped);
			}

			//	Finalize piece move?
			if (m_isPieceDraggable)
			{
				if (EndMove != null)
				{
					EndMove(ped);
				}

				// Snaps the gizmo back to the target's position, so m_gizmoTarget must have been
				// set by Initialize, Set or SetToChunk.
				ResetPieceDragging();
			}

			m_gizmoBeingHeld = false;

			// The flag was just cleared, so RotationEnd and ConfirmSound fire on every release,
			// including one that ended a piece move.
			if (!m_gizmoBeingHeld)
			{
				//Senario 5.
				if (null != RotationEnd)
				{
					RotationEnd(gameObject.transform);
				}

				if (null != ConfirmSound)
				{
					ConfirmSound(gameObject);
				}
			}
		}

		/// <summary>
		/// Degrees from the current drag; reads 0 once OnEndDrag has run.
		/// </summary>
		public float GetRotationAngle()
		{
			return m_rotationAngle;
		}

		public void Set(RotationActionDelegate onRotate, RectTransform target, Transform parent, Quaternion rotation = default(Quaternion))
		{
			// Assigning here replaces every existing Rotate subscriber with onRotate.
			Rotate = onRotate;
			m_gizmoTarget = target;

			// Parenting to the target first takes on its origin; after moving under parent,
			// localPosition is copied from the target, so the gizmo lands on it when parent is the
			// target's own parent.
			gameObject.transform.SetParent(target.transform, false);
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.rotation = rotation;
			m_originalRotation = rotation;

			gameObject.SetActive(true);

			gameObject.transform.SetParent(parent, false);
			gameObject.transform.localPosition = target.localPosition;

			// Making the gizmo the selected object lets a later selection change raise Deselect,
			// which hides it through OnDeselect.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.gameObject);
		}

		public void Select()
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Like Set, but offsets the gizmo by deltaBetweenChunkPieces in the target's local space
		/// and copies the target's rotation.
		/// </summary>
		public void SetToChunk(RotationActionDelegate onRotate, RectTransform target, Transform parent, Vector3 deltaBetweenChunkPieces)
		{
			Rotate = onRotate;
			m_gizmoTarget = target;

			gameObject.transform.SetParent(target.transform, false);
			gameObject.transform.localPosition = deltaBetweenChunkPieces;
			gameObject.transform.rotation = target.rotation;
			m_originalRotation = m_gizmoTarget.transform.rotation;

			gameObject.SetActive(true);

			// SetParent without worldPositionStays false keeps the world position, so the offset
			// placement survives the reparenting.
			gameObject.transform.SetParent(parent);

			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(this.gameObject);
		}

		public void Deselect()
		{
			if (Deselected != null)
			{
				Deselected();
			}

			gameObject.SetActive(false);

			// Both conditional expressions yield null, so these references are cleared on every
			// deselect.
			m_parentBeginDragHandler = (m_parentBeginDragHandler != null) ? null : m_parentBeginDragHandler;
			m_parentDragItem = (m_parentDragItem != null) ? null : m_parentDragItem;
		}
	}

}

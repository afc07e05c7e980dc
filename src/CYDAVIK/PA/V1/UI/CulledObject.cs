/*
 * Turns off every Graphic under a ScrollRect that lies outside the ScrollRect's own rectangle, and
 * turns back on those that lie inside it. Scroll events and changes to the content's bounds both
 * ask for a pass. A flag then lets only one delayed pass be pending at a time, every m_updateTime
 * seconds at most. The visibility test compares axis-aligned world-space boxes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CYDAVIK.PA.V1.UI
{
	[RequireComponent(typeof(ScrollRect))]
	public class CulledObject : MonoBehaviour
	{
		/// <summary>
		/// The ScrollRect's own rect, used as the visible area.
		/// </summary>
		RectTransform m_rootTransform;
		ScrollRect m_scrollRect;
		/// <summary>
		/// Content bounds from the last frame, used to catch resizes that trigger no scroll event.
		/// </summary>
		Rect m_childRect;

		/// <summary>
		/// Delay in seconds before a requested pass runs; with 0.2, a burst of scroll events within
		/// 0.2 s yields one pass.
		/// </summary>
		[SerializeField]
		float m_updateTime = 0.2f;

		// marker whetever we need to update scrollRect
		bool isCullingNeed = true;

		void Update()
		{
			// Nothing to cull until the ScrollRect has content.
			if(m_scrollRect.content == null)
			{
				return;
			}
			Rect currentRect = GetRectTransformRect(m_scrollRect.content);

			// Covers content that moves or resizes without scrolling, such as items being added.
			if(!m_childRect.Equals(currentRect))
			{
				m_childRect = currentRect;
				// Uses the same throttled request path as scrolling.
				DisableObject(Vector2.zero);
			}
		}

		void Awake()
		{
			m_rootTransform = (RectTransform)transform;
			m_scrollRect = GetComponent<ScrollRect>();
			// Every scroll position change requests a pass.
			m_scrollRect.onValueChanged.AddListener(DisableObject);
		}

		void DisableObject()
		{
			// Runs the delayed pass over the whole ScrollRect hierarchy.
			DisableObject(m_rootTransform);
		}

		void DisableObject(Vector2 arg0)
		{
			// trying to find and disable controls wich outside of bounds of container 
			// requests take a lot of calculations so better do it not important os often 
			if(isCullingNeed)
			{
				isCullingNeed = false;
				// Unity's Invoke finds the method by name and calls the parameterless overload
				// after m_updateTime seconds.
				Invoke("DisableObject", m_updateTime);
			}
		}

		/// <summary>
		/// Disables objects that are outside the visible area.
		/// </summary>
		void DisableObject(Transform objectTransform)
		{
			// The search starts at the root, so it includes the root's own Graphics.
			Graphic[] allGraphics = objectTransform.GetComponentsInChildren<Graphic>();
			foreach(Graphic ui in allGraphics)
			{
				// Each Graphic is re-tested on every pass, so items scrolled back into view are
				// turned on again.
				ui.enabled = CheckVisibility((RectTransform)ui.transform);
			}

			// Only after the pass finishes can a new request schedule another one.
			isCullingNeed = true;
		}

		bool CheckVisibility(RectTransform childTransform)
		{
			Rect visibleRect = GetRectTransformRect(m_rootTransform);
			Rect childRect = GetRectTransformRect(childTransform);

			// Rect.Overlaps needs a positive overlap, so a child only touching the edge counts as
			// hidden.
			if(visibleRect.Overlaps(childRect))
			{
				return true;
			}

			return false;
		}

		Rect GetRectTransformRect(RectTransform source)
		{

			// GetWorldCorners fills four corners in world space.
			Vector3[] worldCorners = new Vector3[4];
			source.GetWorldCorners(worldCorners);

			Rect cornersRect = new Rect();
			// The min and max of the corners give the bounding box even for rotated rects; corners
			// (0,0),(0,10),(20,10),(20,0) give x 0, y 0, width 20, height 10.
			cornersRect.x = Mathf.Min(worldCorners[0].x, worldCorners[1].x, worldCorners[2].x, worldCorners[3].x);
			cornersRect.y = Mathf.Min(worldCorners[0].y, worldCorners[1].y, worldCorners[2].y, worldCorners[3].y);
			cornersRect.width = Mathf.Max(worldCorners[0].x, worldCorners[1].x, worldCorners[2].x, worldCorners[3].x) - cornersRect.x;
			cornersRect.height = Mathf.Max(worldCorners[0].y, worldCorners[1].y, worldCorners[2].y, worldCorners[3].y) - cornersRect.y;
			return cornersRect;
		}
	}
}

/*
 * Drives a connect-the-dots exercise. Dots are spawned from a prefab and register themselves in a
 * shared static list, and currentIndex marks the dot a drag may start from. A drag starting on
 * that dot makes PathGesture track the segment to the next dot. Each pointer move is checked for
 * heading toward the target without wandering too far. Reaching a target advances currentIndex,
 * and OnDrag immediately re-arms PathGesture for the next segment. All state is static, so one
 * puzzle runs at a time and ClearPoints resets it between puzzles.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Input {
	public class Dot : MonoBehaviour, IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler {

		public static readonly string CONTAINER_NAME = "Dot";
        public static readonly string PREFAB_NAME = "Dot";

        [SerializeField] private Text m_text;
        private static readonly float TEXT_DISTANCE_FROM_DOT = 20f;

        /// <summary>
        /// Fractional tolerance handed to PathGesture at each StartTrackingGesture: 0.1 lets
        /// distances grow by 10 percent before the drag fails. The scale is passed along as well,
        /// but GestureAccuracy does not use it.
        /// </summary>
        private static float accuracy = 0.1f;
        private static float scaleMultiplier = 1;

        /// <summary>
        /// Order of insertion is the drawing order. An index is assigned from this list in
        /// Initialize, so dots must be initialized in sequence after a ClearPoints.
        /// </summary>
        public static List<Dot> dots = new List<Dot>();

        private int m_index;
        private bool m_validDrag;

		//used to determine which dot should be clickable (and hide behind others until it is active)
        public static int currentIndex = 0;

        public delegate void DragDelegate(Dot point);
        public event DragDelegate DragStart;

        public delegate void DraggingDelegate(Vector2 position);
        public event DraggingDelegate Drag;

        public event DragDelegate DragSuccess;

        public delegate void DragFailDelegate();
        public event DragFailDelegate DragFail;

        public int index {
            get { return m_index; }
        }

        public static void ClearPoints() {
            dots.Clear();
            currentIndex = 0;
        }

        public static void SetAccuracy(float acc) {
            accuracy = acc;
        }

        public static void SetScale(float scale) {
            scaleMultiplier = scale;
        }

        public static Dot Create(Vector3 pos, Transform parent = null) {
            GameObject dotInstance = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            dotInstance.name = CONTAINER_NAME;
            dotInstance.transform.SetParent(parent, false);
            dotInstance.transform.position = pos;
            dotInstance.transform.localScale = Vector3.one;
            return dotInstance.GetComponent<Dot>();
        }

        public void OnBeginDrag(PointerEventData pointerEvent) {
            // Only the dot at currentIndex, and never the last dot, can start a drag. For example,
            // with 3 dots and currentIndex 0, only dot 0 starts a drag, and it tracks the segment
            // 0 to 1.
            if (currentIndex == m_index && m_index < dots.Count - 1) {
                PathGesture.StartTrackingGesture(dots[currentIndex], dots[currentIndex + 1], accuracy, scaleMultiplier);
                m_validDrag = true;
                if (DragStart != null) {
                    DragStart(this);
                }
            }
        }

        public void OnDrag(PointerEventData pointerEvent) {
            // Unity delivers drag events to the dot where the drag began, so this per-instance
            // flag gates the whole chain of segments drawn in one stroke.
            if (m_validDrag) {
                // find world position of dragged position

                Camera currentCamera = Camera.main;
                Vector3 worldPosition = pointerEvent.position;

                if (currentCamera != null) {
                    worldPosition = currentCamera.ScreenToWorldPoint(
                        new Vector3(
                            worldPosition.x,
                            worldPosition.y,
                            transform.position.z // maintain z buffer distance
                        )
                    );
                }

                // Result pairs are [inside tolerance, reached endpoint], as produced by
                // PathGesture.GestureAccuracy.
                bool[] gestureResult = PathGesture.GestureAccuracy(worldPosition);
                bool withinThreshold = gestureResult[0];
                bool dragSuccessful = gestureResult[1];

                if (withinThreshold) {
                    if (dragSuccessful) {
                        if (DragSuccess != null) {
                            // DragSuccess receives the dot just reached, before currentIndex moves
                            // onto it.
                            DragSuccess(dots[currentIndex + 1]);
                        }
                        currentIndex++;
                        // With 4 dots, reaching index 3 ends the stroke. Otherwise tracking
                        // restarts on the new segment, so the player can keep dragging through
                        // several dots without lifting.
                        if (currentIndex == dots.Count - 1) {
                            // done with connect the dots
                            m_validDrag = false;
                        }
                        else {
                            PathGesture.StartTrackingGesture(dots[currentIndex], dots[currentIndex + 1], accuracy, scaleMultiplier);
                        }
                    }
                    else if (Drag != null) {
                        Drag(pointerEvent.position);
                    } 
                }
                else { // not within threshold
                    // Stray movement ends the stroke. The next attempt must begin again on the dot
                    // at currentIndex.
                    m_validDrag = false;
                    if (DragFail != null) {
                        DragFail();
                    }
                }
            }
        }

        public void OnEndDrag(PointerEventData pointerEvent) {
            // Performs one last check at release. When OnDrag already reached the final dot, the
            // flag is false and this does nothing.
            if (m_validDrag) {
                // find world position of dragged position

                Camera currentCamera = Camera.main;
                Vector3 worldPosition = pointerEvent.position;

                if (currentCamera != null) {
                    worldPosition = currentCamera.ScreenToWorldPoint(
                        new Vector3(
                            worldPosition.x,
                            worldPosition.y,
                            transform.position.z // maintain z buffer distance
                        )
                    );
                }

                bool[] gestureResult = PathGesture.GestureAccuracy(worldPosition);
                bool withinThreshold = gestureResult[0];
                bool dragSuccessful = gestureResult[1];

                // On release, anything short of reaching the endpoint counts as a failure, even a
                // drag still inside tolerance.
                if (withinThreshold && dragSuccessful) {
                    if (DragSuccess != null) {
                        DragSuccess(dots[currentIndex + 1]);
                    }
                    currentIndex++;
                    m_validDrag = false;
                }
                else {
                    m_validDrag = false;
                    if (DragFail != null) {
                        DragFail();
                    }
                }
            }
        }

        public void Initialize() {
            dots.Add(this);
            // The index equals the list position, so dot N shows the label N+1.
            m_index = dots.IndexOf(this);
            m_text.text = (m_index + 1).ToString();
            
            // The first dot has no predecessor, so its label is placed once the second dot exists,
            // 20 units from dot 0 on the side facing away from dot 1.
            if (m_index == 1) { // if this is the second dot, offset the first text
                Vector3 firstOffset = dots[m_index - 1].transform.position - dots[m_index].transform.position;
                firstOffset = firstOffset.normalized;
                firstOffset *= TEXT_DISTANCE_FROM_DOT;
                firstOffset.z = transform.position.z; // maintain z buffer distance
                dots[0].SetTextPosition(firstOffset);
            }
            
            // Each later label sits 20 units beyond its dot along the incoming segment's
            // direction. The z value is overwritten with the dot's own z after scaling.
            if (m_index >= 1) {
                Vector3 offset = dots[m_index].transform.position - dots[m_index - 1].transform.position;
                offset = offset.normalized;
                offset *= TEXT_DISTANCE_FROM_DOT;
                offset.z = transform.position.z; // maintain z buffer distance
                SetTextPosition(offset);
            }
		}

        public void SetTextPosition(Vector3 pos) {
            m_text.transform.localPosition = pos;
        }
	}

	public class PathGesture {
		private static readonly float ENDPOINT_DISTANCE_THRESHOLD = 5f;

		private static float totalDistance;
		private static float travelledDistance;
		private static float currentDistance;
		private static float previousDistance;
		private static float accuracy;
		private static Vector3 previousPosition;
		 
		public static Dot startPoint;
		public static Dot endPoint;

		public static void StartTrackingGesture(Dot a, Dot b, float acc = 0.1f, float scale = 1) {
			// The straight-line length of the segment becomes the budget for travelled distance.
			// Tracking starts from the start dot's position.
			totalDistance = Vector3.Distance(a.transform.position, b.transform.position);
			currentDistance = totalDistance;
			travelledDistance = 0;
			startPoint = a;
			endPoint = b;
			accuracy = acc;
			previousPosition = a.transform.position;
		}

		//returns [true, false] if within threshold, but the end point is not reached yet
		//returns [true, true] if finished drag
		//returns [false, false] if outside threshold
        public static bool[] GestureAccuracy(Vector3 currentPos) {
			// For example, with accuracy 0.1, a segment 100 long, and a last distance of 40 to the
			// target, a move to distance 43 passes (43 < 44) while 45 fails. The running travelled
			// total must also stay under 110.
			previousDistance = currentDistance;
			currentDistance = Vector3.Distance(currentPos, endPoint.transform.position);

			// Sums every pointer step, so a zigzag path can exceed the 110 budget even while it
			// keeps closing in on the target.
			travelledDistance += Vector3.Distance(previousPosition, currentPos);

			previousPosition = currentPos;

			if (currentDistance < (previousDistance + (previousDistance * accuracy)) &&	travelledDistance < (totalDistance + (totalDistance * accuracy))) {
                //has to be within distance threshold to end point
                float distToEnd = Vector3.Distance(currentPos, endPoint.transform.position);
                // The endpoint counts as reached when the pointer is within 5 world units of the
                // target dot.
                if (distToEnd < ENDPOINT_DISTANCE_THRESHOLD) { 
                    return new bool[] { true, true }; // is within accuracy - true, and is re-connect-successful - true
                }
                else {
                    return new bool[] { true, false };
                }
              
			}
            else {
                // A fresh bool[2] defaults to {false, false}, which signals that the move left
                // tolerance.
                return new bool[2] ;
            }
        }
	}
}

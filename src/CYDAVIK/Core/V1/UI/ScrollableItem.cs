using UnityEngine;

namespace CYDAVIK.Core.V1.UI
{
    /// <summary>
    /// * This component give an ability to its gameobject to be horizontal or vertical draggable.
    /// * Also utilize EasyTouch to enable Pinch AKA Zoom In/Out capability.
    /// * REQUIRE: EasyTouch
    /// 
    /// 
    /// 
    /// ScrollableItem has ScrollType, which is type of scroll that available for this control. 
    /// ScrollableItem supports to scroll gameobject both Horizontal, Vertical, or both simultaneously.
    /// Please select ScrollType in inspector.
    /// if ScrollType is set to None, scroll is disabled.
    /// If ScrollType is set to Horizontal, gameobject will only scrollable horizontal (left or right) 
    /// and vice versa for the Vertical ScrollType.
    /// If ScrollType is set to Both, it enables gameobject to be free scrollable.
    /// 
    /// 
    ///  
    ///  ScrollableItem also has parameters for scrollable min/max distance. 
    ///  This parameters are m_horizontalScrollPosLimit and m_verticalScrollPosLimit.
    ///  m_horizontalScrollPosLimit is for horizontal scroll only and
    ///  m_verticalScrollPosLimit is for vertical scroll only.
    ///  These value determine the maximum and minimum distance of how far the gameobject can be scrolled 
    ///  left, right, up, or down. Please set this parameter in inspector.
    /// 
    /// 
    /// 
    /// ScrollableItem also equipped with abilty to zoom in or zoom out (also known as pinch in/out). 
    /// Make sure EasyTouch is on a scene to enable this ability.
    /// </summary>
    public class ScrollableItem : MonoBehaviour
    {
        /// <summary>
        /// Object to scroll
        /// </summary>
        [SerializeField]
        GameObject m_targetObject;

        /// <summary>
        /// List of scroll type
        /// </summary>
        public enum ScrollType
        {
            None, // Scroll will be disabled
            Horizontal, // Scroll will go along horizontal position
            Vertical, // Scroll will go along vertical position
            Both, // Scroll go either along either Horizontal or Vertical
        }


        /// <summary>
        /// Selected ScrollType of this iteam
        /// </summary>
        [SerializeField]
        ScrollType m_scrollType;



        /// <summary>
        /// Zoom speed per sec while pinching
        /// </summary>
        [SerializeField]
        float m_zoomSensitivity = 1f;



        /// <summary>
        /// Check if element is zoomeable by Pinching 
        /// </summary>
        [SerializeField]
        bool m_zoomable = true;



        /// <summary>
        /// Horizontal/Vertical speed following swipe direction
        /// </summary>
        [SerializeField]
        float m_swipeSensitivity = 2f;



        /// <summary>
        /// Check if position is limited or unleashed
        /// </summary>
        [SerializeField]
        bool m_isDragLimited = true;





        /// <summary>
        /// Minimum scale value of pinching
        /// </summary>
        [SerializeField]
        Vector3 m_minZoomScale = new Vector3(0.1f, 0.1f, 0.1f);

        /// <summary>
        /// Maximum scale value of pinching
        /// </summary>
        [SerializeField]
        Vector3 m_maxZoomScale = new Vector3(2f, 2f, 2f);






        /// <summary>
        /// Horizontal positional limitation (left and right)
        /// </summary>
        [SerializeField]
        float[] m_horizontalScrollPosLimit = { -5, 5 };



        /// <summary>
        /// Vertical positional limitation (top and bottom)
        /// </summary>
        [SerializeField]
        float[] m_verticalScrollPosLimit = { -5, 5 };
        






        /// <summary>
        /// Target object to change position and scale. Reference object will be set by using pivot.
        /// </summary>
        public GameObject TargetObject
        {
            get
            {
                return m_targetObject;
            }
            set
            {
                m_targetObject = value;
            }
        }



        /// <summary>
        /// Check if object is zoomable
        /// </summary>
        public bool Zoomable
        {
            get
            {
                return m_zoomable;
            }
            set
            {
                m_zoomable = value;
            }
        }
        


        /// <summary>
        /// Checked if object is unleashable or limited
        /// </summary>
        public bool IsDragLimited
        {
            get
            {
                return m_isDragLimited;
            }
            set
            {
                m_isDragLimited = value;
            }
        }



        /// <summary>
        /// Selected type of scroll
        /// </summary>
        public ScrollType ItemScrollType
        {
            get
            {
                return m_scrollType;
            }
            set
            {
                m_scrollType = value;
            }
        }


        /// <summary>
        /// speed of scale while pinching
        /// </summary>
        public float ZoomSensitivity
        {
            get { return m_zoomSensitivity; }
            set { m_zoomSensitivity = value; }
        }


        /// <summary>
        /// Hosrizontal/Vertical speed following swipe direction
        /// </summary>
        public float SwipeSensitivity
        {
            get
            {
                return m_swipeSensitivity;
            }
            set
            {
                m_swipeSensitivity = value;
            }
        }



        /// <summary>
        /// Maximum horizontal distance of item to be moved 
        /// </summary>
        public float MaxHorizontalScrollLimit
        {
            get
            {
                return m_horizontalScrollPosLimit[1];
            }

            set
            {

                m_horizontalScrollPosLimit[1] = value;
            }
        }


        /// <summary>
        /// Minimum horizontal distance of item to be moved
        /// </summary>
        public float MinHorizontalScrollLimit
        {
            get
            {
                return m_horizontalScrollPosLimit[0];
            }

            set
            {

                m_horizontalScrollPosLimit[0] = value;
            }
        }


        /// <summary>
        /// Maximum vertical distance of item to be moved
        /// </summary>
        public float MaxVerticalScrollLimit
        {
            get
            {

                return m_verticalScrollPosLimit[1];
            }
            set
            {

                m_verticalScrollPosLimit[1] = value;
            }
        }


        /// <summary>
        /// Minimum vertical distance of item to be moved
        /// </summary>
        public float MinVerticalScrollLimit
        {
            get
            {
                return m_verticalScrollPosLimit[0];
            }
            set
            {
                m_verticalScrollPosLimit[0] = value;
            }
        }



        /// <summary>
        /// Minimum zoom scale value of item
        /// </summary>
        public Vector3 MinZoomScale
        {
            get
            {
                return m_minZoomScale;
            }
            set
            {
                m_minZoomScale = value;
            }
        }


        /// <summary>
        /// Maximum zoom scale value of item
        /// </summary>
        public Vector3 MaxZoomScale
        {
            get
            {
                return m_maxZoomScale;
            }
            set
            {
                m_maxZoomScale = value;
            }
        }



        /// <summary>
        /// Subscribes to EasyTouch here, so handlers exist only after Start; a further call to
        /// Initialize keeps a single subscription per handler, so each gesture is applied once.
        /// </summary>
        public void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Set scrollable target and event listener.
        /// </summary>
        /// <param name="defaultTarget">Object to scroll; when null, this gameobject is scrolled.</param>
        public void Initialize(GameObject defaultTarget = null)
        {
            // Get targeteted object
            if (defaultTarget != null)
                m_targetObject = defaultTarget;
            else
            {
                defaultTarget = this.gameObject;
            }



            // Add listener to the Pinch(in/out) and Swipe Event
            EasyTouch.On_PinchIn -= OnPinchIn;
            EasyTouch.On_PinchOut -= OnPinchOut;
            EasyTouch.On_Swipe -= OnSwipe;
            EasyTouch.On_PinchIn += OnPinchIn;
            EasyTouch.On_PinchOut += OnPinchOut;
            EasyTouch.On_Swipe += OnSwipe;
        }



        /// <summary>
        /// Event handling for horizontal or/and vertical movements
        /// </summary>
        void OnSwipe(Gesture gesture)
        {

            // Initiate variable for target movement 
            Vector2 targetPos = new Vector2();

            // Default target if no target available
            GameObject targetObject = this.gameObject;
            // Looked up on every event rather than cached, so TargetObject can be reassigned at
            // runtime.
            if (m_targetObject != null)
                targetObject = m_targetObject;



            // Diagonal directions are handled only in Both mode; straight directions fall through
            // to the blocks below, which Both also enters.
            if (m_scrollType == ScrollType.Both)
            {
                // Top-Left
                if (gesture.swipe == EasyTouch.SwipeDirection.UpLeft)
                {
                    // Moving left and up: x is clamped to the minimum, y to the maximum.
                    targetPos.Set(targetObject.transform.position.x - m_swipeSensitivity * Time.deltaTime, targetObject.transform.position.y + m_swipeSensitivity * Time.deltaTime);
                    targetObject.transform.position = new Vector3(
                        IsDragLimited ? Mathf.Max(targetPos.x, m_horizontalScrollPosLimit[0]) : targetPos.x,
                        IsDragLimited ? Mathf.Min(targetPos.y, m_verticalScrollPosLimit[1]) : targetPos.y,
                        targetObject.transform.position.z
                    );
                }


                // Bot-Right
                if (gesture.swipe == EasyTouch.SwipeDirection.DownRight)
                {
                    // Moving right and down: x is clamped to the maximum, y to the minimum.
                    targetPos.Set(targetObject.transform.position.x + m_swipeSensitivity * Time.deltaTime, targetObject.transform.position.y - m_swipeSensitivity * Time.deltaTime);
                    targetObject.transform.position = new Vector3(
                        IsDragLimited ? Mathf.Min(targetPos.x, m_horizontalScrollPosLimit[1]) : targetPos.x,
                        IsDragLimited ? Mathf.Max(targetPos.y, m_verticalScrollPosLimit[0]) : targetPos.y,
                        targetObject.transform.position.z
                    );
                }


                // Top-Right
                if (gesture.swipe == EasyTouch.SwipeDirection.UpRight)
                {
                    // Moving right and up: both axes are clamped to their maximum.
                    targetPos.Set(targetObject.transform.position.x + m_swipeSensitivity * Time.deltaTime, targetObject.transform.position.y + m_swipeSensitivity * Time.deltaTime);
                    targetObject.transform.position = new Vector3(
                        IsDragLimited ? Mathf.Min(targetPos.x, m_horizontalScrollPosLimit[1]) : targetPos.x,
                        IsDragLimited ? Mathf.Min(targetPos.y, m_verticalScrollPosLimit[1]) : targetPos.y,
                        targetObject.transform.position.z
                    );
                }


                // Bot-Left
                if (gesture.swipe == EasyTouch.SwipeDirection.DownLeft)
                {
                    // Moving left and down: both axes are clamped to their minimum.
                    targetPos.Set(targetObject.transform.position.x - m_swipeSensitivity * Time.deltaTime, targetObject.transform.position.y - m_swipeSensitivity * Time.deltaTime);
                    targetObject.transform.position = new Vector3(
                        IsDragLimited ? Mathf.Max(targetPos.x, m_horizontalScrollPosLimit[0]) : targetPos.x,
                        IsDragLimited ? Mathf.Max(targetPos.y, m_verticalScrollPosLimit[0]) : targetPos.y,
                        targetObject.transform.position.z
                    );
                }
            }



            // Horizontal scroll
            if (m_scrollType == ScrollType.Horizontal || m_scrollType == ScrollType.Both)
            {
                // Swipe left
                if (gesture.swipe == EasyTouch.SwipeDirection.Left)
                {
                    // Only x is used; y and z are copied from the current position so the other
                    // axis never moves.
                    targetPos.Set(targetObject.transform.position.x - m_swipeSensitivity * Time.deltaTime, 0);
                    targetObject.transform.position = new Vector3(
                        IsDragLimited ? Mathf.Max(targetPos.x, m_horizontalScrollPosLimit[0]) : targetPos.x,
                        targetObject.transform.position.y,
                        targetObject.transform.position.z
                    );
                }


                // Swipe right
                if (gesture.swipe == EasyTouch.SwipeDirection.Right)
                {
                    targetPos.Set(targetObject.transform.position.x + m_swipeSensitivity * Time.deltaTime, 0);
                    targetObject.transform.position = new Vector3(
                        IsDragLimited ? Mathf.Min(targetPos.x, m_horizontalScrollPosLimit[1]) : targetPos.x,
                        targetObject.transform.position.y,
                        targetObject.transform.position.z
                    );
                }
            }



            // Vertical scroll
            if (m_scrollType == ScrollType.Vertical || m_scrollType == ScrollType.Both)
            {
                // Swipe top
                if (gesture.swipe == EasyTouch.SwipeDirection.Up)
                {
                    // Only y is used; x and z are copied from the current position.
                    targetPos.Set(0, targetObject.transform.position.y + m_swipeSensitivity * Time.deltaTime);
                    targetObject.transform.position = new Vector3(
                         targetObject.transform.position.x,
                        IsDragLimited ? Mathf.Min(targetPos.y, m_verticalScrollPosLimit[1]) : targetPos.y,
                        targetObject.transform.position.z
                    );
                }


                // Swipe down
                if (gesture.swipe == EasyTouch.SwipeDirection.Down)
                {
                    targetPos.Set(0, targetObject.transform.position.y - m_swipeSensitivity * Time.deltaTime);
                    targetObject.transform.position = new Vector3(
                        targetObject.transform.position.x,
                        IsDragLimited ? Mathf.Max(targetPos.y, m_verticalScrollPosLimit[0]) : targetPos.y,
                        targetObject.transform.position.z
                    );
                }
            }

        }






        /// <summary>
        /// Event handling for scale down
        /// </summary>
        /// <param name="gesture"></param>
        void OnPinchIn(Gesture gesture)
        {
            // Default target if no target available
            GameObject targetObject = this.gameObject;
            if (m_targetObject != null)
                targetObject = m_targetObject;


            if (m_zoomable)
            {
                // Vector3.Max clamps each axis separately, so a non-uniform MinZoomScale can
                // distort the proportions of the scale.
                targetObject.transform.localScale = Vector3.Max(
                        targetObject.transform.localScale * (1f - m_zoomSensitivity * Time.deltaTime),
                        MinZoomScale
                    );
            }
        }


        /// <summary>
        /// Event handling for scale up
        /// </summary>
        void OnPinchOut(Gesture gesture)
        {
            // Default target if no target available
            GameObject targetObject = this.gameObject;
            if (m_targetObject != null)
                targetObject = m_targetObject;

            if (m_zoomable)
            {
                // Vector3.Min caps each axis separately at MaxZoomScale.
                targetObject.transform.localScale = Vector3.Min(
                        targetObject.transform.localScale * (1f + m_zoomSensitivity * Time.deltaTime),
                        MaxZoomScale
                    );
            }
        }

        /// <summary>
        /// Remove all event listener
        /// </summary>
        void OnDestroy()
        {
            // Must mirror the subscriptions in Initialize; EasyTouch events are static, so a
            // destroyed component left subscribed would still receive them.
            EasyTouch.On_PinchIn -= OnPinchIn;
            EasyTouch.On_PinchOut -= OnPinchOut;
            EasyTouch.On_Swipe -= OnSwipe;
        }
    }
}

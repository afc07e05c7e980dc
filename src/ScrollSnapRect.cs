using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYDAVIK.StudentHomepage.V1;

/// <summary>
/// Attach this script as a parent around a scroll rect to enable paging and snapping to pages
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollSnapRect : MonoBehaviour, IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    #region EDITOR SERIALISABLE VARS

    [SerializeField]
    private int m_startingPage;

    [SerializeField]
    private Button m_prevButton;

    [SerializeField]
    private Button m_nextButton;

    [SerializeField]
    private float m_fastSwipeThresholdTime = 0.3f;     // Maximum swipe time for fast swipes. Note this is independant of swipe distance

    [SerializeField]
    private int m_fastSwipeThresholdDistance = 100;     // Minimum distance for a fast swipe. Note this is independant of swipe time.

    [SerializeField]
    private float m_decelerationRate = 10f; // how fast the page lerps to the resting position

    [SerializeField]
    private Color m_selectedColor;

    [SerializeField]
    private Color m_unselectedColor;

    [SerializeField]
    private Transform m_pageSelectionIcons;

    [SerializeField]
    private ScrollRect m_scrollRectComponent;

    [SerializeField]
    private RectTransform m_scrollRectRectangle;
    #endregion

    #region NON-SERIALISABLE PRIVATE VARS


    #region PROPERTIES
    private List<Vector2> m_pagePositions = new List<Vector2>();				// Holds all the positions of each page
    private float m_fastSwipeThresholdMaxLimit;
    private RectTransform m_container;
    private int m_pageCount;
    private int m_currentPage;
    private List<Image> m_pageSelectionImages = new List<Image>();

    // drag related
    private Vector2 m_lerpTo;
    private float m_timeStamp;
    private Vector2 m_startPosition;

    public bool isDragging { get; private set; }

    public bool isLerping { get; private set; }

    private int m_previousPageSelectedIndex;

    private AnalyticsObject m_arrowsAnalytics;
    private AnalyticsObject m_swipeAnalytics;
    public int currentPage { get { return m_currentPage; } }
    #endregion

    #endregion
    #region PUBLIC METHODS

    public void Init(AnalyticsObject arrowsAnalytics, AnalyticsObject swipeAnalytics)
    {
        m_arrowsAnalytics = arrowsAnalytics;
        m_swipeAnalytics = swipeAnalytics;
    }   

    void Start()
    {
        if ((m_pageSelectionIcons == null) || (m_pageSelectionIcons.childCount != m_pageCount))
        {
            // Pages come from the ScrollRect content's children, so every page must already be a
            // child when Start runs.
            m_container = m_scrollRectComponent.content;
            m_pageCount = m_container.childCount;
            this.isLerping = false;
            // Order matters here. Positions must exist before SetPage. The dot images must be
            // collected before SetPageSelection, which does nothing while the image list is empty.
            SetPagePositions();
            SetPage(m_startingPage);
            InitPageSelection();
            SetPageSelection(m_startingPage);

            if (m_nextButton)
            {
                m_nextButton.onClick.AddListener(() => { ArrowNextScreen(); });
            }

            if (m_prevButton)
            {
                m_prevButton.onClick.AddListener(() => { ArrowPreviousScreen(); });
            }
        }
    }

    /// <summary>
    /// Hooked Into Unity's update function
    /// </summary>
    void Update()
    {
        if (m_container != null)
        {
            if (isLerping)
            {
                // Capped at 1 so a long frame lands on the target instead of overshooting. With a
                // rate of 10 and a 0.05 s frame, half the remaining distance is covered.
                float decelerate = Mathf.Min(m_decelerationRate * Time.deltaTime, 1f);
                m_container.anchoredPosition = Vector2.Lerp(m_container.anchoredPosition, m_lerpTo, decelerate);
                // A squared distance below 0.25 means the content is within half a unit of the
                // target.
                if (Vector2.SqrMagnitude(m_container.anchoredPosition - m_lerpTo) < 0.25f)
                {
                    // Close enough to target position, so make it that target position
                    m_container.anchoredPosition = m_lerpTo;
                    isLerping = false;
                    // Clears ScrollRect inertia so it does not push the content off the page it
                    // just snapped to.
                    m_scrollRectComponent.velocity = Vector2.zero;
                }
                SetPageSelection(GetNearestPage());
            }
        }
    }


    /// <summary>
    /// Used to lay out the pages and store the position of each page
    /// </summary>
    private void SetPagePositions()
    {
        float width = 0;

        float pageStepX = 0;
        float pageStepY = 0;

        StudentHomepageControl control = StudentHomepageControl.Find();
        if ((control != null) && (StudentHomepageButtonViewController.Find(StudentHomepageButtonType.THINGS_TO_DO) != null) && transform.IsChildOf(StudentHomepageButtonViewController.Find(StudentHomepageButtonType.THINGS_TO_DO).transform))//just for the 'things to do' list
        {
            // The page step is the viewport width plus a gap between pages.
            width = m_scrollRectRectangle.rect.width + 5f; // space between pages
        }
        else
        {
            width = m_scrollRectRectangle.rect.width + 9f; // space between pages            
        }

        // Example: a 300 wide viewport, a gap of 9 and 4 pages give a step of 309 and a total of
        // 927. The pages then sit at -463.5, -154.5, 154.5 and 463.5.
        pageStepX = width * (m_pageCount - 1);

        // A drag longer than one page is not treated as a fast swipe and snaps to the nearest page
        // instead.
        m_fastSwipeThresholdMaxLimit = width;//limit is page width        

        m_container.sizeDelta = new Vector2(pageStepX, pageStepY);
        // Half the total puts page 0 in view, matching its snap target of 463.5 in the example
        // above.
        m_container.anchoredPosition = new Vector2((pageStepX / 2), (pageStepY / 2));

        // delete any previous settings
        m_pagePositions.Clear();

        // Place each page and store its position to snap to
        for (int i = 0; i < m_container.childCount; i++)
        {
            RectTransform child = m_container.GetChild(i).GetComponent<RectTransform>();

            Vector2 pos = new Vector2((i * width) - (pageStepX / 2), 0f);// Y offset if needed
            child.anchoredPosition = pos;
            // The snap target is the negated page offset, because the content moves opposite to
            // the page to bring it into view.
            m_pagePositions.Add(-pos);
        }
    }

    /// <summary>
    /// Used to instantly set the current page to the provided index
    /// </summary>
    /// <param name="aPageIndex">Page where you want to snap. Pages are zero indexed</param>
    private void SetPage(int aPageIndex)
    {
        if (m_pagePositions.Count > 0)
        {
            // Out of range indices clamp to the first or last page. With no pages nothing happens.
            aPageIndex = Mathf.Clamp(aPageIndex, 0, m_pageCount - 1);
            m_container.anchoredPosition = m_pagePositions[aPageIndex];
            m_currentPage = aPageIndex;
        }
    }

    /// <summary>
    /// Used to have the page lerp to the provided index
    /// </summary>
    /// <param name="aPageIndex">Page where you want to snap. Pages are zero indexed</param>
    private void LerpToPage(int aPageIndex)
    {
        if (m_pagePositions.Count > 0)
        {
            aPageIndex = Mathf.Clamp(aPageIndex, 0, m_pageCount - 1);
            m_lerpTo = m_pagePositions[aPageIndex];
            isLerping = true;
            // The current page updates at once, so repeated presses step from the target rather
            // than from where the content is drawn.
            m_currentPage = aPageIndex;
        }
    }

    /// <summary>
    /// Used to have the page lerp to the provided index from swipe
    /// </summary>
    /// <param name="aPageIndex">Page where you want to snap. Pages are zero indexed</param>
    private void LerpToPageSwiped(int aPageIndex)
    {
        // Compared before LerpToPage changes m_currentPage, so the event fires only when the page
        // really changes.
        if(aPageIndex != m_currentPage)
        {
            m_swipeAnalytics.TrackAnalyticsEvent();
        }

        LerpToPage(aPageIndex);
    }

    /// <summary>
    /// Used to collect the images of the pagination
    /// </summary>
    private void InitPageSelection()
    {
        // Goes from 0 to -1, so the first SetPageSelection has no earlier dot to clear.
        m_previousPageSelectedIndex--;

        for (int i = 0; m_pageSelectionIcons != null && i < m_pageSelectionIcons.childCount; ++i)
        {
            Image image = m_pageSelectionIcons.GetChild(i).GetComponent<Image>();
            if (image == null)
            {
                UnityEngine.Debug.LogWarning("Page selection icon at position " + i + " is missing Image component");
            }
            // Null images are still added so that list indices stay aligned with pages.
            m_pageSelectionImages.Add(image);
        }
    }

    /// <summary>
    /// Used to set the pagination that is active
    /// </summary>
    /// <param name="aPageIndex">page you wish to navigate to</param>
    private void SetPageSelection(int aPageIndex)
    {
        if (m_pageSelectionImages.Count > 0)
        {
            //check if we are at the start or the end page and disable buttons accordingly            
            if (aPageIndex == 0)
            {
                // On the first page every dot is reset and the first dot is lit.
                foreach (Image pageSelectionImage in m_pageSelectionImages)
                {
                    pageSelectionImage.color = m_unselectedColor;
                }

                m_pageSelectionImages[0].color = m_selectedColor;

                // Both arrow buttons are used here without a check, so they must be assigned
                // whenever page dots exist.
                m_prevButton.interactable = false;
                m_nextButton.interactable = aPageIndex != m_pageCount - 1;
            }
            else if (aPageIndex == m_pageCount - 1)
            {
                m_prevButton.interactable = true;
                m_nextButton.interactable = false;
            }
            else
            {
                m_prevButton.interactable = true;
                m_nextButton.interactable = true;
            }

            if (m_previousPageSelectedIndex >= 0)
            {
                m_pageSelectionImages[m_previousPageSelectedIndex].color = m_unselectedColor;
            }

            // Dots are indexed by page, so the icon holder needs at least as many children as
            // there are pages.
            m_pageSelectionImages[aPageIndex].color = m_selectedColor;
            m_previousPageSelectedIndex = aPageIndex;
        }
    }

    /// <summary>
    /// Used to set the pagination that is active from swipe
    /// </summary>
    /// <param name="aPageIndex">page you wish to navigate to</param>
    private void SetPageSelectionSwiped(int aPageIndex)
    {
        // Compared with the page whose dot is lit, so a drag is tracked once each time it reaches
        // another page.
        if(m_previousPageSelectedIndex != aPageIndex)
        { 
            m_swipeAnalytics.TrackAnalyticsEvent();
        }

        SetPageSelection(aPageIndex);
    }

    private void ArrowNextScreen()
    {
        // Arrow presses log the arrow event. NextScreen on its own, as used by swipes, logs
        // nothing.
        m_arrowsAnalytics.TrackAnalyticsEvent();
        NextScreen();
    }

    private void NextScreen()
    {
        LerpToPage(m_currentPage + 1);
    }

    private void ArrowPreviousScreen()
    {
        m_arrowsAnalytics.TrackAnalyticsEvent();
        PreviousScreen();
    }

    private void PreviousScreen()
    {
        LerpToPage(m_currentPage - 1);
    }

    /// <summary>
    /// Find the closest passed page to the current position (used to snap to page)
    /// </summary>
    /// <returns>page index</returns>
    private int GetNearestPage()
    {
        //based on distance from current position, find nearest page
        Vector2 currentPosition = m_container.anchoredPosition;

        float distance = float.MaxValue;
        // With no pages the current page is returned unchanged. On a tie the lower index wins.
        int nearestPage = m_currentPage;

        for (int i = 0; i < m_pagePositions.Count; i++)
        {
            float testDist = Vector2.SqrMagnitude(currentPosition - m_pagePositions[i]);
            if (testDist < distance)
            {
                distance = testDist;
                nearestPage = i;
            }
        }
        return nearestPage;
    }
    #endregion

    #region IBEGINDRAGHANDLER CONTRACT

    /// <summary>
    /// Fires when drag begins
    /// </summary>
    public void OnBeginDrag(PointerEventData aEventData)
    {
        // Stopping the lerp keeps Update from pulling the content while the finger moves.
        aEventData.Use();

        this.isLerping = false;
        // Cleared so the first OnDrag records the drag start time and position.
        this.isDragging = false;
    }
    #endregion
    #region IENDDRAGGANDLER CONTRACT
    /// <summary>
    /// Fires when drag ends
    /// </summary>
    public void OnEndDrag(PointerEventData aEventData)
    {
        if (m_container != null)
        {
            // Positive when the content moved left, which means the next page. Example: moving
            // from 463.5 to 300 gives 163.5, a next-page swipe if it was fast enough.
            float difference = m_startPosition.x - m_container.anchoredPosition.x;
            //on a fast swipe, moves one page in the swipe direction. If not, snaps to the nearest page
            if (((Time.unscaledTime - m_timeStamp) < m_fastSwipeThresholdTime) && (Mathf.Abs(difference) > m_fastSwipeThresholdDistance) && (Mathf.Abs(difference) < m_fastSwipeThresholdMaxLimit))
            {
                if (difference > 0)
                {
                    NextScreen();
                }
                else
                {
                    PreviousScreen();
                }
                // Tracked here directly, because NextScreen and PreviousScreen log nothing
                // themselves.
                m_swipeAnalytics.TrackAnalyticsEvent();
            }
            else
            {
                LerpToPageSwiped(GetNearestPage());
            }

            isDragging = false;
        }
    }
    #endregion

    #region IDRAGGANDLER CONTRACT

    /// <summary>
    /// Fires every frame the object is being dragged
    /// </summary>
    public void OnDrag(PointerEventData aEventData)
    {
        if (m_container != null)
        {
            //just called once at when the object starts being dragged
            if (!isDragging)
            {
                isDragging = true;
                // Uses unscaled time so changes to the time scale do not affect fast swipe
                // detection.
                m_timeStamp = Time.unscaledTime;
                m_startPosition = m_container.anchoredPosition;
            }
            // finds the page we're heading for and if different to the currSelected, updates the pagination.
            else
            {
                SetPageSelectionSwiped(GetNearestPage());
            }
        }
    }
    #endregion
}

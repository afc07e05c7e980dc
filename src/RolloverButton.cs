/*
 * Turns pointer events into either a click or a tap-and-hold callback. Pointer down schedules
 * TapAndHold 0.5 seconds later; if the press is still held then, it enters rollover state and
 * fires OnTapAndHold, and the release that follows fires no click. Leaving the button clears the
 * press, so that release fires nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/*Simple button implementation that handles press, release and tap-and-hold
 * */

class RolloverButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private bool m_pressed = false;
    private bool m_rollOverState = false;
    //Time the press happened
    private float m_pressBegin = 0.0f;

    //Callbacks
    public delegate void ButtonPressedDelegate();
    public ButtonPressedDelegate OnButtonClicked;
    public ButtonPressedDelegate OnTapAndHold;

    public void OnPointerExit(PointerEventData eventData)
    {
        // The scheduled TapAndHold is not cancelled here; it does nothing because it checks
        // m_pressed.
        m_pressed = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Cancelling first means a quick second press restarts the 0.5 second timer instead of
        // keeping the first one.
        CancelInvoke("TapAndHold");
        Invoke("TapAndHold", 0.5f);
        m_pressed = true;
        m_rollOverState = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // False after an exit, or after a press that started elsewhere, so no click fires.
        if (m_pressed)
        {
            m_pressed = false;
            //Only run callback if the button was not in a rollover (large state)
            if (!m_rollOverState)
            {
                Debug.Log("On Process");
                if (OnButtonClicked != null)
                {
                    OnButtonClicked();
                }
            }
        }
    }

    private void TapAndHold()
    {
        if (m_pressed)
        {
            m_rollOverState = true;
            if (OnTapAndHold != null)
            {
                OnTapAndHold();
            }
        }
    }
}

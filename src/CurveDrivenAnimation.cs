using UnityEngine;
using UnityEngine.UI;

public class CurveDrivenAnimation : MonoBehaviour {

    [SerializeField]
    private AnimationCurve m_curve;
    [SerializeField]
    private Slider m_slider;
    Vector2 m_pos;
    RectTransform m_rect;
    // Use this for initialization
    void Start () {
        m_rect = GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update () {
        // The slider value is the curve input, and the curve output becomes the vertical anchored
        // position; x stays 0.
        m_pos = new Vector2(0, m_curve.Evaluate(m_slider.value));
        m_rect.anchoredPosition = m_pos;
	}
}

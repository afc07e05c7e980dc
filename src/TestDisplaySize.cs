/*
 * At startup, fills one label with the computed diagonal in inches to one decimal plus the raw
 * DPI. Fills the other with the QualityManager phone-or-tablet verdict, then logs the size to two
 * decimals.
 */
using CYDAVIK.Core.V1.Settings;
using TMPro;
using UnityEngine;

public class TestDisplaySize : MonoBehaviour
{
    public TextMeshProUGUI screenSizeLabel;
    public TextMeshProUGUI deviceTypeLabel;

    private void Start()
    {
        screenSizeLabel.text = QualityManager.GetDisplaySize().ToString("F1") + " @" + Screen.dpi + " DPI";
        deviceTypeLabel.text = QualityManager.GetDeviceType() == HandheldType.PHONE ? "Phone" : "Tablet (or Larger)";
        Debug.Log(QualityManager.GetDisplaySize().ToString("F2"));
    }
}

/*
 * Static helpers classify the running device from screen metrics. GetDisplaySize turns the pixel
 * diagonal and reported DPI into inches. GetDeviceType compares that figure against a phone limit.
 * GetAspect buckets a camera's aspect ratio into known ratios. QualitySetting entries, listed on
 * the component and editable in the Inspector, pair an identifier with a DPI range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Settings
{
    public class QualityManager : MonoBehaviour
    {   
        /// <summary>
        /// Diagonal in inches at or above which GetDeviceType reports TABLET; a size of exactly 5.7
        /// counts as a tablet.
        /// </summary>
        private const float PHONE_MAX_SIZE = 5.7f;
        
        public List<QualitySetting> m_qualitySettings = new List<QualitySetting>();
        
        private QualityDetectionMode m_qualityDetectionMode;
        
        /// <summary>
        /// Returns relevant quality setting index on the running platform.
        /// </summary>
        public static int GetQualityIndex(QualityDetectionMode mode = QualityDetectionMode.DPI)
        {
           
            return default(int);
        }

        /// <summary>
        /// Returns display size in inches.
        /// </summary>
        public static float GetDisplaySize()
        {
            float width = Screen.width;
            float height = Screen.height;
            float widthInPix = Mathf.Pow(width, 2.0f);
            float heightInPix = Mathf.Pow(height, 2.0f);
            float diagInPix = Mathf.Sqrt(widthInPix + heightInPix);
            float dpi = Screen.dpi;
            // Pythagoras in pixels divided by pixels per inch. For example, 1080x1920 gives a
            // diagonal of about 2202.9 px, which at 440 dpi is about 5.0 inches. If Screen.dpi
            // reports 0, the float division gives infinity, or NaN when both values are 0.
            float physicalSize = diagInPix / dpi;
                      
            Debug.Log("Display width: " + width + " height: " + height + " dpi: " + dpi + " physicalSize: " + physicalSize);
                    
            return physicalSize;
        }

        /// <summary>
        /// Returns Handheld Type.
        /// </summary>
        public static HandheldType GetDeviceType()
        {
            float physicalSize = GetDisplaySize();
            HandheldType type = HandheldType.PHONE;
            
            // Anything below the limit stays PHONE, including NaN, because NaN fails every
            // comparison. Infinity passes the comparison and becomes TABLET.
            if (physicalSize >= PHONE_MAX_SIZE)
            {
                type = HandheldType.TABLET;
            }
            
            return type;
        }
        
        /// <summary>
        /// Returns device aspect ratio.
        /// </summary>
        public static AspectRatio GetAspect(Camera camera = null)
        {
            if(camera == null)
            {
                camera = Camera.main;
            }

            // Width:Height normalized to "1:height"
            float aspect = camera.aspect;
            
            // Checked in order. About 1.78 (16:9) is caught first. Exactly 1.6 and 1.5 need exact
            // float equality. About 1.33 (4:3) falls to the last test. Portrait values below 1
            // return UNKNOWN.
            if (aspect > 1.7f)
            {
                return AspectRatio.WIDE_16_9;
            }
            else if (aspect == 1.6f)
            {
                return AspectRatio.WIDE_16_10;
            }
            else if (aspect == 1.5f)
            {
                return AspectRatio.STANDARD_3_2;
            }
            else if (aspect > 1.3f)
            {
                return AspectRatio.STANDARD_4_3;
            }
            
            return AspectRatio.UNKNOWN;
        }
    }

    /// <summary>
    /// Holds relevant quality variant information
    /// </summary>
    [System.Serializable]
    public class QualitySetting
    {
        public int m_minDpi = default(int);
        public string m_identifier = string.Empty;
        public int m_maxDpi = 1;
    }
}

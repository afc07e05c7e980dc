using UnityEngine;

namespace CYDAVIK.Puzzles.V1.Audio
{
    /// <summary>
    /// Shows a line of text on the scene's caption.
    /// </summary>
    public static class HelperScript
    {
        public static void ChangeText(string text)
        {
            CaptionText caption = Object.FindObjectOfType<CaptionText>();
            if (caption != null)
            {
                caption.GetComponent<TextMesh>().text = text;
            }
        }
    }
}

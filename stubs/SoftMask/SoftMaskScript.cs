// Stand-in for the soft-mask UI plug-in (not the plug-in): the image on the object is to be masked by the
// mask image it is given. It keeps the mask; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

public class SoftMaskScript : MonoBehaviour
{
    public Image mask;

    public void SetValues(Image maskImage)
    {
        mask = maskImage;
    }
}

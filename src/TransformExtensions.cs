using UnityEngine;

public static class TransformExtensions {

	/// <summary>
	/// Each flag resets its part on its own. By default scale, position and rotation all go back to
	/// identity.
	/// </summary>
	public static void ResetLocalTransform(this Transform transform, bool scale = true, bool position = true, bool rotation = true){
        if (scale )
        {
            transform.localScale = Vector3.one;
        }
        if (position)
        {
            transform.localPosition = Vector3.zero;
        }
        if (rotation)
        {
            transform.localRotation = Quaternion.identity;
        }
	}
    //Grab the rect transform stuff from another rect ie pivot, position, size.etc
    //offsetAdjust: set true if you use offset min and max or set false if using anchors.  If offset is true, the target must contain complete anchor information.
    //If the item is stretched app pos changes as well, can't think of a work around
    public static void CopySizePivot(this RectTransform transform, RectTransform objectToCopy, bool offsetAdjust = false)
    {
        transform.pivot = new Vector2(objectToCopy.pivot.x, objectToCopy.pivot.y);
        // sizeDelta equals the rect size only when the anchors meet at a point.
        transform.sizeDelta = new Vector2(objectToCopy.rect.width, objectToCopy.rect.height);
        if (offsetAdjust)
        {
            // Writing the offsets also changes size and position, overriding what was set above.
            transform.offsetMin = new Vector2(objectToCopy.offsetMin.x, objectToCopy.offsetMin.y);
            transform.offsetMax = new Vector2(objectToCopy.offsetMax.x, objectToCopy.offsetMax.y);
        }
    }

    public static void CopyPosition(this RectTransform transform, RectTransform objectToCopy)
    {
        // Copies the anchored position only, which is relative to each rect's own anchors.
        transform.anchoredPosition = new Vector2(objectToCopy.anchoredPosition.x, objectToCopy.anchoredPosition.y);
    }
}

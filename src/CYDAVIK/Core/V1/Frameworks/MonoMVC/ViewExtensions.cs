using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public static class ViewExtensions
    {
        /// <summary>
        /// The child, or else the grandchild, with this name; null if neither level has one.
        /// </summary>
        public static Transform FindInTwoLevelChild(this Transform parent, string name)
        {
            Transform found = parent.Find(name);
            for (int i = 0; found == null && i < parent.childCount; i++)
            {
                found = parent.GetChild(i).Find(name);
            }
            return found;
        }
    }
}

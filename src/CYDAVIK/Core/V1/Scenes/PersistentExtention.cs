using System.Collections;
using UnityEngine;

namespace CYDAVIK.Core.V1.Scenes
{
    public static class PersistentExtention
    {
        /// <summary>
        /// Hides the page's persistent scene (its parent) at the next fixed update.
        /// </summary>
        public static void DisableParentInFixedUpdate(MonoBehaviour page)
        {
            page.StartCoroutine(DisableParent(page));
        }

        private static IEnumerator DisableParent(MonoBehaviour page)
        {
            yield return new WaitForFixedUpdate();
            if (page != null && page.transform.parent != null)
            {
                page.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}

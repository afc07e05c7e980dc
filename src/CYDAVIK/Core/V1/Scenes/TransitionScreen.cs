/*
 * Holds the loading overlay Image and lets SceneLoader swap its picture or toggle its visibility.
 * A texture is wrapped into a sprite first; a sprite is assigned directly.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Scenes
{
    public class TransitionScreen : MonoBehaviour
    {

        public Image m_overlayImage;

        public void SetOverlay(Texture2D setToTexture)
        {
            // The sprite covers the whole texture with a centred pivot; for example, a 512x256
            // texture becomes a 512x256 rect at (0, 0).
            Sprite providedSprite = Sprite.Create(
              setToTexture,
              new Rect(0.0f, 0.0f, setToTexture.width, setToTexture.height),
              new Vector2(0.5f, 0.5f));

            m_overlayImage.sprite = providedSprite;
        }

        public void SetOverlay(Sprite setToSprite)
        {
            m_overlayImage.sprite = setToSprite;
        }

        /// <summary>
        /// Hides or shows the overlay image.
        /// </summary>
        public void Show(bool state)
        {
            m_overlayImage.enabled = state;
        }
    }
}

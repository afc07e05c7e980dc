/*
 * Base for carousel-style homepage buttons that build one background, and optionally one
 * character, per carousel page. Init runs the shared initialization and then rebuilds the page
 * images. Each background comes from a subclass-supplied URL when the payload is valid and the URL
 * is set, otherwise from additionalBackgrounds. Characters come from a URL or from
 * additionalCharacters. Every frame, Update moves each character to follow its page's background,
 * with null placeholders keeping the two lists index-aligned.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Classroom.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.StudentHomepage.V1
{
    public class MultiplyConditionsButtonBehaviour : StudentHomepageButtonBehaviour
    {
        /// <summary>
        /// Holds the backgrounds and characters created by Init2, one background per page.
        /// ClearImages destroys and empties both lists before each rebuild.
        /// </summary>
        private List<Image> m_instantiatedBackgrounds = new List<Image>();
        private List<Image> m_instantiatedCharacters = new List<Image>();

        /// <summary>
        /// Subclasses return a per-page image URL. A null or empty value here makes Init2 use the
        /// preset sprite for that page.
        /// </summary>
        public virtual string GetBackgroundImageUrl(int index)
        {
            return null;
        }

        public virtual string GetCharacterImageUrl(int index)
        {
            return null;
        }

        public override LinkType linkType
        {
            get
            {
                // A navigation ID containing "/curricgroup", such as "/curricgroup/12", marks an
                // activity-group link. Any other ID uses the base link type.
                if (navigationId.Contains("/curricgroup"))
                {
                    return LinkType.ACTIVITY_GROUP;
                }
                else
                {
                    return base.linkType;
                }
            }
        }

        public override void Init(MarketLocation location)
        {
            base.Init(location);
            Init2(location);
        }

        void Init2(MarketLocation location)
        {
            // Destroys the images from any previous Init so that repeated initialization does not
            // stack duplicates.
            ClearImages();

            // Runs one iteration per carousel page, and subclasses set carouselDotNumber from
            // their payload. additionalBackgrounds and additionalCharacters must hold at least
            // that many entries whenever they are read.
            for (int i = 0; i < carouselDotNumber; i++)
            {
                Image newBackground;
                // International markets get the BackgroundIntBlank prefab, and all others get
                // BackgroundUsBlank.
                if (location == MarketLocation.INTERNATIONAL)
                {
                    newBackground = ((GameObject)Instantiate(ResourceLoader.Load("Views/Button/Components/BackgroundIntBlank"))).GetComponent<Image>();
                }
                else
                {
                    newBackground = ((GameObject)Instantiate(ResourceLoader.Load("Views/Button/Components/BackgroundUsBlank"))).GetComponent<Image>();
                }

                RectTransform newBackgroundTransform = newBackground.transform as RectTransform;
                view.SetParentToBackgroundLimiter(newBackgroundTransform);
                m_instantiatedBackgrounds.Add(newBackground);
                // GetComponentsInChildren puts the root's own Image at index 0, so index 1 is the
                // first Image below it, and the prefab must contain one.
                Image resultImage = newBackgroundTransform.GetComponentsInChildren<Image>()[1];

                // A valid payload with a non-empty URL downloads the picture asynchronously.
                // Otherwise the preset sprite for page i is used.
                if (isPayloadValid)
                {
                    if (!string.IsNullOrEmpty(GetBackgroundImageUrl(i)))
                    {
                        StartCoroutine(DownloadBackgroundImage(GetBackgroundImageUrl(i), resultImage));
                    }
                    else
                    {
                        resultImage.sprite = additionalBackgrounds[i];
                    }
                }
                else
                {
                    resultImage.sprite = additionalBackgrounds[i];
                }

                if (isPayloadValid)
                {
                    if (!string.IsNullOrEmpty(GetCharacterImageUrl(i)))
                    {
                        SoftMaskScript newCharacter = SpawnCharacterMask();
                        RectTransform characterTransform = newCharacter.transform as RectTransform;
                        StartCoroutine(DownloadBackgroundImage(GetCharacterImageUrl(i), characterTransform.GetComponent<Image>()));
                    }
                    else
                    {
                        // A null placeholder keeps character index i paired with background index
                        // i for Update.
                        m_instantiatedCharacters.Add(null);
                    }
                }
                else
                {
                    // With no preset characters, nothing is added for any page, so the character
                    // list is shorter than the background list. Update checks the count before
                    // indexing.
                    if (additionalCharacters.Count > 0)
                    {
                        if (additionalCharacters[i].m_sprite != null)
                        {
                            SoftMaskScript newCharacter = SpawnCharacterMask();
                            RectTransform characterTransform = newCharacter.transform as RectTransform;
                            // The character is sized to the sprite's own pixel rect, e.g. a
                            // 256x320 sprite gives a 256x320 sizeDelta.
                            characterTransform.sizeDelta = new Vector2(additionalCharacters[i].m_sprite.rect.width, additionalCharacters[i].m_sprite.rect.height);
                            // SpawnCharacterMask has just appended the new Image, so index i
                            // reaches it when every earlier page added exactly one entry.
                            m_instantiatedCharacters[i].sprite = additionalCharacters[i].m_sprite;
                            SetCharacterPositionAsBackgroundPosition(characterTransform, newBackgroundTransform);
                        }
                        else
                        {
                            m_instantiatedCharacters.Add(null);
                        }
                    }
                }
            }
        }

        void ClearImages()
        {
            ClearImages(ref m_instantiatedBackgrounds);
            ClearImages(ref m_instantiatedCharacters);
            m_pendingImages.Clear();
        }

        /// <summary>
        /// Takes entries from the front until the list is empty, destroying each non-null image's
        /// GameObject. Null placeholders are simply dropped.
        /// </summary>
        void ClearImages(ref List<Image> images)
        {
            while (images.Count > 0)
            {
                Image tempImage = images[0];
                images.RemoveAt(0);

                if (tempImage != null)
                {
                    Destroy(tempImage.gameObject);
                }
            }
        }

        /// <summary>
        /// Creates a character from the CharacterBlank prefab and applies the view's character mask
        /// image. It records the new Image at the end of m_instantiatedCharacters and parents it
        /// under the view's character limiter.
        /// </summary>
        SoftMaskScript SpawnCharacterMask()
        {
            SoftMaskScript newCharacter = ((GameObject)Instantiate(ResourceLoader.Load("Views/Button/Components/CharacterBlank"))).GetComponent<SoftMaskScript>();
            newCharacter.SetValues(view.characterMaskImage);
            m_instantiatedCharacters.Add(newCharacter.GetComponent<Image>());
            RectTransform characterTransform = newCharacter.transform as RectTransform;
            view.SetParentToCharacterLimiter(characterTransform, true);
            return newCharacter;
        }

        /// <summary>
        /// Re-aligns each character with its background every frame so characters track any
        /// movement of their backgrounds. Pages with no character, or beyond the end of the
        /// character list, are skipped.
        /// </summary>
        void Update()
        {
            if (m_instantiatedCharacters != null && m_instantiatedBackgrounds != null)
            {
                for (int i = 0; i < m_instantiatedBackgrounds.Count; i++)
                {
                    if (m_instantiatedCharacters.Count > i)
                    {
                        if (m_instantiatedCharacters[i] != null)
                        {
                            RectTransform characterTransform = m_instantiatedCharacters[i].transform as RectTransform;

                            SetCharacterPositionAsBackgroundPosition(characterTransform, m_instantiatedBackgrounds[i].transform as RectTransform);
                        }
                    }
                }
            }
        }

        private void SetCharacterPositionAsBackgroundPosition(RectTransform characterTransform, RectTransform backgroundTransform)
        {
            // Adds the background's local position to its parent's, e.g. a background at (100, 0)
            // under a parent at (-300, 0) puts the character at (-200, 0).
            characterTransform.localPosition = new Vector2(backgroundTransform.localPosition.x + backgroundTransform.parent.localPosition.x, backgroundTransform.localPosition.y + backgroundTransform.parent.localPosition.y);
        }
    }
}

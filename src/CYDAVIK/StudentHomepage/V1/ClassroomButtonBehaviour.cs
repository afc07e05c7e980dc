/*
 * Homepage button that swaps its background and character sprites by name, taking each from its
 * own preloaded sprite list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ClassroomButtonBehaviour : StudentHomepageButtonBehaviour
    {
        /// <summary>
        /// The pair's Key names the background sprite and its Value names the character sprite. The
        /// first sprite whose name matches is used, and no match leaves the current sprite in
        /// place.
        /// </summary>
        public override void ChangeSprites(KeyValuePair<string, string> spriteNames)
        {
            if (m_backgroundImage != null)
            {
                foreach (Sprite sprite in backgroundSprites)
                {
                    if (sprite.name == spriteNames.Key)
                    {
                        m_backgroundImage.sprite = sprite;
                        break;
                    }
                }
            }

            foreach (Sprite sprite in characterSprites)
            {
                if (sprite.name == spriteNames.Value)
                {
                    m_characterImage.sprite = sprite;
                    break;
                }
            }
        }
    }
}

/*
 * Displays m_text on a rich-text TextMesh and highlights one word at a time by wrapping it in a
 * color tag. Start splits the text into m_words and highlights the first word. Next, Previous and
 * SkipTo then move the highlight by editing m_text with a regex. The edit starts at the character
 * offset m_charIndexer, so the right occurrence is changed. When m_clearHighlighting is false,
 * earlier words keep their tags. ShowText reapplies the font settings and shows m_text after the
 * end of the frame, which makes each edit visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.Audio
{
    [RequireComponent(typeof(TextMesh))]
    public class CaptionText : MonoBehaviour
    {
        [SerializeField]
        private InputField m_gotoIndex;

        [SerializeField]
        private Font m_font;

        // Use m_clearHighlighting when you need focus on a different word!
        [SerializeField]
        private bool m_clearHighlighting;

        [SerializeField]
        [TextArea]
        private string m_text;

        [SerializeField]
        private Color m_color;


        private TextMesh m_textMesh;

        /// <summary>
        /// Built in Start from m_text as it was then.
        /// </summary>
        private List<string> m_words;

        private int m_indexer;

        /// <summary>
        /// Offset into m_text where each highlight search starts; Next, Previous and SkipTo each
        /// update it after a move.
        /// </summary>
        private int m_charIndexer;

        /// <summary>
        /// The opening color tag, for example "&lt;color=#ff0000ff&gt;"; when it is empty, the
        /// highlight methods fall back to that red tag.
        /// </summary>
        private string m_colorHex = string.Empty;

        private void Awake()
        {
            m_words = new List<string>();
            m_textMesh = GetComponent<TextMesh>();
            m_colorHex = ConvertRgbToHex(m_color);
        }

        private void Start()
        {
            // Both ShowText coroutines read m_text only after the end-of-frame wait, so the shown
            // text already includes the first word's highlight.
            StartCoroutine(ShowText());
            m_words = SeparateWordsInTextString();
            HighlightWord(m_indexer);
        }

        /// <summary>
        /// Rich text must be on, or the color tags would show as literal characters.
        /// </summary>
        private IEnumerator ShowText()
        {
            m_textMesh.font = m_font;
            m_textMesh.fontSize = 20;
            m_textMesh.characterSize = 0.3f;
            m_textMesh.richText = true;

            var meshR = GetComponent<MeshRenderer>();
            meshR.material = m_textMesh.font.material;

            yield return new WaitForEndOfFrame();
            m_textMesh.text = m_text;
        }

        /// <summary>
        /// Splits on newlines, then on single spaces, so double spaces produce empty words.
        /// Example: "A - B" gives ["A", "- B"], while "A -" gives ["A", "-"].
        /// </summary>
        private List<string> SeparateWordsInTextString()
        {
            List<string> list = new List<string>();
            List<string> strings = new List<string>();

            string[] separatedOnLines = m_text.Split('\n');

            foreach (string line in separatedOnLines)
            {
                strings.Clear();
                string[] separatedOnwords = line.Split(' ');

                for (int i = 0; i < separatedOnwords.Length; i++)
                {
                    // A lone "-" is merged into the following word; a trailing lone "-" at the end
                    // of a line is kept as its own word.
                    if (separatedOnwords[i].Length == 1 && separatedOnwords[i].Contains("-") && i + 1 < separatedOnwords.Length)
                    {
                        separatedOnwords[i + 1] = separatedOnwords[i] + " " + separatedOnwords[i + 1];
                        separatedOnwords[i] = separatedOnwords[i + 1];
                    }
                    else
                    {
                        strings.Add(separatedOnwords[i]);
                    }
                }

                list.AddRange(strings);
            }
            return list;
        }

        /// <summary>
        /// Wraps the first match of the word at or after m_charIndexer, e.g. "cat sat" with offset
        /// 4 and word "sat" becomes "cat &lt;color=#ff0000ff&gt;sat&lt;/color&gt;". Regex.Escape
        /// makes any punctuation in the word match literally.
        /// </summary>
        private void HighlightWord(int index)
        {
            if (m_colorHex == string.Empty)
            {
                m_colorHex = "<color=#ff0000ff>";
            }

            string closingTag = "</color>";

            var coloredWord = m_colorHex + m_words[index] + closingTag;
            Regex regex = new Regex(Regex.Escape(m_words[index]));

            string convertedString = regex.Replace(m_text, coloredWord, 1, m_charIndexer);
            m_text = convertedString;
            StartCoroutine(ShowText());
        }

        /// <summary>
        /// The inverse of HighlightWord: the first tagged copy of the word at or after
        /// m_charIndexer is replaced by the plain word.
        /// </summary>
        private void ClearHighlighting(int index)
        {
            if (m_colorHex == string.Empty)
            {
                m_colorHex = "<color=#ff0000ff>";
            }

            string closingTag = "</color>";

            string coloredWord = m_colorHex + m_words[index] + closingTag;
            Regex regex = new Regex(Regex.Escape(coloredWord));

            string convertedString = regex.Replace(m_text, m_words[index], 1, m_charIndexer);
            m_text = convertedString;
            StartCoroutine(ShowText());
        }

        /// <summary>
        /// Color32 turns each channel into a 0-255 byte, written as two lowercase hex digits in
        /// RGBA order. For example, opaque red gives "&lt;color=#ff0000ff&gt;", and every result is
        /// 17 characters.
        /// </summary>
        private string ConvertRgbToHex(Color color)
        {
            string wMarker = string.Empty;
            string cMarKer = "<color=#";

            Color32 tempColor = new Color(color.r, color.g, color.b, color.a);

            string rgb = tempColor.r.ToString("x2") + tempColor.g.ToString("x2") +
                         tempColor.b.ToString("x2") + tempColor.a.ToString("x2");

            wMarker = cMarKer + rgb + ">";
            return wMarker;
        }

        /// <summary>
        /// Stops at the last word. With clearing on, "ab cd" is reset and the offset grows by
        /// len("ab") = 2, so "cd" is found at 3. With clearing off, the offset grows by the new
        /// word's length plus the 17-character tag, i.e. 0 + 2 + 17 = 19. The search then skips the
        /// first word's tags and finds "cd" in "&lt;tag&gt;ab&lt;/color&gt; cd".
        /// </summary>
        public void Next()
        {
            if (m_indexer < m_words.Count - 1)
            {
                if (m_clearHighlighting)
                {
                    ClearHighlighting(m_indexer);
                }
                m_indexer++;

                if (m_gotoIndex != null)
                {
                    m_gotoIndex.text = m_indexer.ToString();
                }

                m_charIndexer += m_clearHighlighting
                    ? m_words[m_indexer - 1].Length
                    : m_words[m_indexer].Length + m_colorHex.Length;

                HighlightWord(m_indexer);
            }
        }

        /// <summary>
        /// The current word's tag is always removed. The previous word is highlighted again only in
        /// clearing mode, because otherwise it kept its tag. Example with clearing: offset 2 on "ab
        /// cd" drops by len("ab") to 0, and "ab" is wrapped again.
        /// </summary>
        public void Previous()
        {
            if (m_indexer > 0)
            {
                ClearHighlighting(m_indexer);

                m_charIndexer -= m_clearHighlighting
                    ? m_words[m_indexer - 1].Length
                    : m_words[m_indexer].Length + m_colorHex.Length;

                m_indexer--;
                
                if (m_gotoIndex)
                {
                   m_gotoIndex.text=m_indexer.ToString();
                }
                if (m_clearHighlighting)
                {
                    HighlightWord(m_indexer);
                }
            }
        }

        /// <summary>
        /// The offset becomes the sum of the preceding word lengths, e.g. words ["ab","cd","ef"]
        /// with SkipTo(5) clamp to index 2 and an offset of 4. When m_words is empty, the range
        /// test fails and nothing happens.
        /// </summary>
        public void SkipTo(int index)
        {
            index = Mathf.Clamp(index, 0, m_words.Count - 1);

            if (index >= 0 && index < m_words.Count)
            {
                ClearHighlighting(m_indexer);
                m_indexer = index;
                m_charIndexer = 0;
                List<string> subsetList = new List<string>(index);
                subsetList = m_words.GetRange(0, index);

                foreach (string s in subsetList)
                {
                    m_charIndexer += s.Length;
                }

                HighlightWord(m_indexer);
            }
        }

        /// <summary>
        /// An empty string is ignored; other text goes through Convert.ToInt16, which throws on
        /// non-numeric or out-of-range input.
        /// </summary>
        public void SkipTo(string index)
        {
            if (index != string.Empty)
            {
                SkipTo(Convert.ToInt16(index));
            }
        }

        /// <summary>
        /// Initialize the caption text.
        /// </summary>
        public void InitializeCaptionText(string text, bool clearHighlighthing, Color color, Font font)
        {
            // m_words is not rebuilt here, so calling this after Start keeps the word list split
            // from the old text.
            m_text = text;
            m_clearHighlighting = clearHighlighthing;
            m_color = color;
            m_font = font;
            m_colorHex = ConvertRgbToHex(m_color);
        }
    }
}

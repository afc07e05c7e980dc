/*
 * Holds one answer option of a question card. The constructor fills id, which is inherited from
 * SerializableObject, along with correctness, image and optional text. The *UserInput properties
 * and the toggle group carry what the user entered, and Order ranks the option.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.PA.V1
{
    public class AnswerVariant : SerializableObject
    {
        public AnswerVariant() { }

        /// <summary>
        /// Text defaults to null, so an image-only answer can leave it out.
        /// </summary>
        public AnswerVariant(int id, bool isCorrect, Texture2D image, string text = null)
        {
            this.id = id;
            this.isCorrect = isCorrect;
            this.image = image;
            this.text = text;
        }
        /// <summary>
        /// Successfully set image through bundle.
        /// WARNING: Serialization can rewrite image with loacal variable.
        /// In this case just use [AlternativeFormObjectName("imageAlternativeName")];
        /// </summary>
        [AlternativeFormObjectName("imageAlternativeName")]
        public Texture2D image { get; set; }

        public string text { get; set; }

        public bool boolUserInput { get; set; }

        public ToggleGroup boolUserInputGroup { get; set; }

        public int intUserInput { get; set; }

        public string stringUserInput { get; set; }

        public bool isCorrect { get; set; }

        public int Order { get; set; }
    }
}

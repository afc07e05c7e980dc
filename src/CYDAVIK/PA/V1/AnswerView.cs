using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.WebServices;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1
{
    /// <summary>
    /// View for one answer, binding its toggle, input fields and image to the card, and grouping
    /// its toggles.
    /// </summary>
    public class AnswerView : BindedObject
    {
        public bool isSelected { get; set; }
        public Text text { get; set; }
        public Toggle boolUserInput { get; set; }
        public ToggleGroup boolUserInputGroup { get; set; }
        public InputField intUserInput { get; set; }
        public InputField stringUserInput { get; set; }
        public Image image { get; set; }
        public QuestionCardView answerQuestion { get; set; }

        /// <summary>
        /// Grouping is applied on Start, so answerQuestion and the builder instance must already be
        /// set by then.
        /// </summary>
        private void Start()
        {
            AddToggleGroupToChildren();
        }

        // Adds a Toggle Group (found in children, i.e. Multiple Choice toggles, currently in the Tray or Drop Zone) 
        // for a single selection for questions using the Toggle GameObjects
        public void AddToggleGroupToChildren(ToggleGroup toggleGroup = null)
        {
            // When a no-response option is shown, the controller's group is used so that
            // no-response and the answers exclude each other; otherwise the card's own group is
            // used.
            if (toggleGroup == null)
            {
                if (AssessmentPayloadData.Instance.ScreenShowNoResponse == 1)
                {
                    toggleGroup = QuestionCardViewBuilder.instance.questionCardController.GetComponent<ToggleGroup>();
                }
                else
                {
                    toggleGroup = (answerQuestion.transform).GetComponent<ToggleGroup>();
                }
            }

            // A group set beforehand is kept; the argument only fills in an empty one.
            if (boolUserInputGroup == null)
            {
                boolUserInputGroup = toggleGroup;
            }

            // Apply Toggle Group for single selection in Assessments only
            if (boolUserInputGroup != null)
            {
                Toggle[] toggles = this.GetComponentsInChildren<Toggle>();

                foreach (Toggle toggle in toggles)
                {
                    toggle.group = boolUserInputGroup;
                }
            }
        }

        /// <summary>
        /// Clears every other sibling, then toggles this one, so at most one answer is selected;
        /// every sibling must be an AnswerView.
        /// </summary>
        public void HandleSelectAnswerClick()
        {
            List<BindedObject> siblings = QuestionCardViewBuilder.instance.questionCardController.formChildren;

            foreach (BindedObject sibling in siblings)
            {
                AnswerView tmpAnswer = sibling as AnswerView;
                if (tmpAnswer != this)
                {
                    tmpAnswer.Select(false);
                }
            }

            Select(!isSelected);
        }

        // For Toggles
        public void __binded_handler_toggle_boolUserInput(bool value)
        {
            // Only turning a toggle on records the answer; turning it off changes nothing here.
            if (value)
            {
                answerQuestion.selectedAnswer = this;
                QuestionCardViewBuilder.instance.CheckAnswersAndEnableSubmitButton();
            }
        }

        public void __binded_handler_button_image()
        {
        }

        public void __binded_handler_field_stringUserInput(string value)
        {
            // This is temporary (in instances where text might go in front for placeholder text with inputfield on typing)
            if (transform.GetChild(0).transform.name != "inputBG")
            {
                transform.GetChild(0).transform.SetSiblingIndex(1);
            }
            // Any text picks this answer and turns off no-response; clearing the text disables
            // submit.
            if (value.Length > 0)
            {
                answerQuestion.selectedAnswer = this;

                QuestionCardViewBuilder.instance.questionCardController.SetNoResponseToggleOn(false);
                QuestionCardViewBuilder.instance.EnableSubmitButton();
            }
            else
            {
                QuestionCardViewBuilder.instance.DisableSubmitButton();
            }
        }
        
        public void __binded_handler_drop_imageContainer(bool value, Transform obj)
        {
            QuestionCardViewBuilder.instance.CheckAnswersAndEnableSubmitButton();
        }

        public void Select(bool isSelected)
        {
            this.isSelected = isSelected;
            if (text != null)
            {
                text.color = isSelected ? Color.red : Color.white;
            }
            if (stringUserInput != null)
            {
                // The field's other colors and the color multiplier are kept as they are.
                ColorBlock cb = stringUserInput.colors;
                cb.highlightedColor = isSelected ? Color.yellow : Color.gray;
                cb.normalColor = isSelected ? Color.red : Color.black;
                stringUserInput.colors = cb;
            } 
            // Colors the text when the image is set and a text component is present.
            if (image != null && text != null)
            {
                text.color = isSelected ? Color.red : Color.white;
            }
        }

        public void ClearAnswerValues()
        {
            // Empty the text of the multiple answers (Image will always be the same and so does not need to be cleared)
            if (text != null) { text.text = string.Empty; }
            if (boolUserInput != null) { boolUserInput.isOn = false; }
            if (intUserInput != null) { intUserInput.text = string.Empty; }
            if (stringUserInput != null) { stringUserInput.text = string.Empty; }
        }
    }

}

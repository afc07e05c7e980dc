/*
 * Selectable answer row that tints its text, text input and image to show whether it is selected.
 * A click toggles the row. Unless TableViewBuilder allows multiple choices, every other row in the
 * builder's answer list is deselected first.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableRowView : BindedObject
    {



        public  bool isSelected { get; set; }
        public Text text { get; set; }
        public Toggle boolUserInput { get; set; }
        public ToggleGroup boolUserInputGroup { get; set;}
        public InputField intUserInput { get; set; }
        public InputField textUserInput { get; set; }
        public Image image { get; set; }

        /// <summary>
        /// Relies on TableViewBuilder.instance and its currectAnswers list, which the builder fills
        /// as it builds rows. Example in single-choice mode: rows A, B and C with A selected;
        /// clicking B deselects A and C and then selects B. Clicking B again deselects it, leaving
        /// none selected.
        /// </summary>
        public void HandleSelectAnswerClick()
        {
            List<TableRowView> answerList = TableViewBuilder.instance.currectAnswers;
            if (!TableViewBuilder.instance.isMultiChioseAllowed ) { //reset othes answer

                foreach (TableRowView curentAnswer in answerList)
                {
                    if (curentAnswer != this) {
                        curentAnswer.Select(false);
                    }
                }

            }

            Select(!isSelected);
        }
        /// <summary>
        /// Forwards to HandleSelectAnswerClick, so this handler acts exactly like a row click.
        /// </summary>
        public void __binded_handler_button_image()
        {
            HandleSelectAnswerClick();
        }

        /// <summary>
        /// Each visual part is optional and skipped when missing. Selected is red, and unselected
        /// is white, or black for the input field's normal color.
        /// </summary>
        public void Select(bool isSelected)
        {
            this.isSelected = isSelected;
            if (text!=null) text.color = isSelected?Color.red:Color.white;
            if (textUserInput) {
                // Starts from the field's current ColorBlock, so colors not set here (pressed,
                // disabled) and the color multiplier are kept.
                ColorBlock cb = textUserInput.colors;
                cb.highlightedColor =   isSelected?Color.yellow:Color.gray;
                cb.normalColor = isSelected?Color.red:Color.black;
                textUserInput.colors = cb;
            }


            if (image != null) image.color = isSelected?Color.red:Color.white;
        }
    }
}

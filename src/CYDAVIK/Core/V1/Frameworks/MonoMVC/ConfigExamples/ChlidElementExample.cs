/*
 * Data element with settable position, number and color properties; the parameterless constructor
 * sets none of them, and the other constructor sets all three.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
	public class ChlidElementExample : SerializableObject
    {
        public ChlidElementExample()
            : base()
        {

        }

        public ChlidElementExample(Vector2 position, int number, Color color) : base()
        {
            this.position = position;
            this.number = number;
            this.color = color;

        }
        #region Public properties

        public Vector2 position { get; set; }

        public int number { get; set; }

        public Color color { get; set; }

        #endregion
    }
}

/*
 * Carries the chosen tool to listeners; SelectToolIC builds it from the tool it was given, and the
 * parameterless constructor leaves activeTool null.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// The tool now drawing.
    /// </summary>
    public class SelectToolOC : OutputCommand
    {
        public SelectToolOC()
        {
        }

        public SelectToolOC(Tool activeTool)
        {
            this.activeTool = activeTool;
        }

        public Tool activeTool { get; set; }
    }
}

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// The set of tool pictures chosen: its id indexes the tool view's containers.
    /// </summary>
    public class SelectToolContainerOC : OutputCommand
    {
        public SelectToolContainerOC()
        {
        }

        public SelectToolContainerOC(SerializableObject selectedToolContainer)
        {
            this.selectedToolContainer = selectedToolContainer;
        }

        public SerializableObject selectedToolContainer { get; set; }
    }
}

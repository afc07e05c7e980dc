using System;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Places one child view per child of a model under its parent view; each strategy lays them
    /// out its own way. The base places none.
    /// </summary>
    public class FormChildBuildStartegy
    {
        public FormChildBuildStartegy()
        {
        }

        public virtual void CreateAndAdjustChild(SerializableObject parentModel, BindedObject parentView, GameObject childPrefab, Type childComponet = null, Action<Component> callback = null)
        {
        }
    }
}

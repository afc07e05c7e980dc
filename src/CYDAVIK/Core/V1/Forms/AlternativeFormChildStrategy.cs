using System;

namespace CYDAVIK.Core.V1.Forms
{
    /// <summary>
    /// Names the FormChildBuildStartegy that places this view's child views.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AlternativeFormChildStrategy : Attribute
    {
        public AlternativeFormChildStrategy(Type strategyType)
        {
            this.strategyType = strategyType;
        }

        public Type strategyType { get; private set; }
    }
}

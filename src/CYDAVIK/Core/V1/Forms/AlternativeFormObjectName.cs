using System;

namespace CYDAVIK.Core.V1.Forms
{
    /// <summary>
    /// The view object that shows this property has this name in place of the property's own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AlternativeFormObjectName : Attribute
    {
        public AlternativeFormObjectName(string objectName)
        {
            this.objectName = objectName;
        }

        public string objectName { get; private set; }
    }
}

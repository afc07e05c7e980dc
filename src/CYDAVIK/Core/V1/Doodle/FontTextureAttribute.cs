using System;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Marks the property that holds a text layer's font atlas.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FontTextureAttribute : Attribute
    {
    }
}

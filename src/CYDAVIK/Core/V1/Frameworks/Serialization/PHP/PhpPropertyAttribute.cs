using System;

namespace CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
    /// <summary>
    /// Names the field on the server's side.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PhpPropertyAttribute : Attribute
    {
        public string name { get; private set; }

        public PhpPropertyAttribute(string name)
        {
            this.name = name;
        }
    }
}

using System;

namespace CYDAVIK.Core.V1.Forms
{
    /// <summary>
    /// Marks a view method as the handler of the buttons with this name, in place of the
    /// __binded_handler_button_&lt;name&gt; naming.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class BindedHandlerForButton : Attribute
    {
        public BindedHandlerForButton(string buttonName)
        {
            this.buttonName = buttonName;
        }

        public string buttonName { get; private set; }
    }
}

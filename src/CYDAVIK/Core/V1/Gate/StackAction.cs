using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Gate
{
    /// <summary>
    /// What a back press does: the action runs with this entry when it is popped.
    /// </summary>
    public class StackAction
    {
        public string lastActionName { get; private set; }

        public Dictionary<string, string> lastActionParameters { get; private set; }

        public Action<StackAction> action { get; private set; }

        public StackAction(string lastActionName, Action<StackAction> action, Dictionary<string, string> lastActionParameters = null)
        {
            this.lastActionName = lastActionName;
            this.action = action;
            this.lastActionParameters = lastActionParameters;
        }
    }
}

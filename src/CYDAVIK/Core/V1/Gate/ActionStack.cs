using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.Gate
{
    /// <summary>
    /// The back history of all screens: a back press pops the last pushed action and runs it;
    /// with nothing left, OnActionStackIsEmpty hands the back press on.
    /// </summary>
    public class ActionStack : MonoBehaviour, ISynapseListener<NativeBackButtonPressedSC>
    {
        private Stack<StackAction> m_actions = new Stack<StackAction>();

        public event Action OnActionStackIsEmpty;

        public int count
        {
            get { return m_actions.Count; }
        }

        public void Push(StackAction action)
        {
            m_actions.Push(action);
        }

        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (m_actions.Count == 0)
            {
                if (OnActionStackIsEmpty != null)
                {
                    OnActionStackIsEmpty();
                }
                return;
            }
            StackAction entry = m_actions.Pop();
            if (entry.action != null)
            {
                entry.action(entry);
            }
        }
    }
}

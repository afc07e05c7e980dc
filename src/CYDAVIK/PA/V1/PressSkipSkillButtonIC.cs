/*
 * Handles the skip-skill button. It runs ShowQuestionCardFromAPIIC with an empty answer string and
 * skipSkill set, which sends the skip request. The returned list is empty, so the next card comes
 * from that command's callback.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.PA.V1
{
    public class PressSkipSkillButtonIC : ShowQuestionCardFromJsonAndBundleIC
    {
        public PressSkipSkillButtonIC() : base()
        {
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            List<OutputCommand> tempCommands = new List<OutputCommand>();
            tempCommands.AddRange(new ShowQuestionCardFromAPIIC(string.Empty, true).Invoke(modelBase));
            return tempCommands;
        }
    }
}

/*
 * Input command that pauses the Gate sound with the stored unique ID. Execute looks the Gate up
 * each time. Without a Gate it logs an error and returns null, instead of the empty output list it
 * returns on success.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Gate;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Audio
{
    public class PauseAudioIC : InputCommand
    {
        private string m_uniqueId;

        public PauseAudioIC(string uniqueId)
        {
            m_uniqueId = uniqueId;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            Gate.Gate gate = Gate.Gate.Find();

            if(gate == null)
            {
                Debug.LogError("Gate instance not found! Unable to Execute this command.");
                return null;
            }

            gate.PauseSound(m_uniqueId);
            
            List<OutputCommand> output = new List<OutputCommand>();
            
            return output;
        }
    }
}

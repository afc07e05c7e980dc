/*
 * Input command that registers a Sound with the scene's Gate, passing its ID, URL, type, autostart
 * and looping flags, and produces no output commands.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Gate;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Audio
{
    public class AddAudioIC : InputCommand
    {
        private Sound m_sound;

        public AddAudioIC(Sound sound)
        {
            m_sound = sound;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            // The Gate is looked up on every execution rather than cached.
            Gate.Gate gate = Gate.Gate.Find();
            gate.AddSound(m_sound.uniqueId, m_sound.url, m_sound.type, m_sound.autostart, m_sound.looping);

            List<OutputCommand> output = new List<OutputCommand>();
            
            return output;
        }
    }
}

/*
 * Document type for the audio player; its factory returns a new instance with no further setup.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Audio
{
    public class AudioPlayerDocument : Document
    {
        public static AudioPlayerDocument CreateWithoutSerialization()
        {
            AudioPlayerDocument doc = new AudioPlayerDocument();
            return doc;
        }
    }
}

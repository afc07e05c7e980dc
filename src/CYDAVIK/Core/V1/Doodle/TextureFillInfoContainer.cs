/*
 * Serializable container of TextureFillInfo entries, with no members of its own.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class TextureFillInfoContainer: SerializableContainer<TextureFillInfo>
    {
        public TextureFillInfoContainer()
        {
        }
    }
}

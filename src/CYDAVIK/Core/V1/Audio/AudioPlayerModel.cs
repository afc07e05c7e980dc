/*
 * Model whose recommended document type is AudioPlayerDocument; Test_Create returns one with such
 * a document already active, as AudioPlayerController.Awake uses.
 */
using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Audio
{
    public class AudioPlayerModel : Model
    {
        public static AudioPlayerModel Test_Create()
        {
            AudioPlayerModel _tempModel = new AudioPlayerModel();
            _tempModel.activeDocument = AudioPlayerDocument.CreateWithoutSerialization();
            return _tempModel;
        }

        public override Type GetRecomendedDocumentType()
        {
            return typeof (AudioPlayerDocument);
        }
    }
}

namespace CYDAVIK.Core.V1.UnityAudio
{
    /// <summary>
    /// The channel a sound plays on; NO_CHANNEL sounds stand alone.
    /// </summary>
    public enum ChannelType
    {
        NO_CHANNEL = 0,
        MONSTERS,
        FX
    }
}

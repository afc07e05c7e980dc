namespace CYDAVIK.Core.V1.Analytics
{
    public enum AnalyticsEventTypeEnum
    {
        VIEW,
        CLICK,
        USER_NAME_AUDIO_READY,
        USER_NAME_AUDIO_START, // Stop the latest sound, alwasy has the same key.
        USER_NAME_AUDIO_DID_NOT_START, // just send when no audio available.
        KEYBOARD_INTERACTION, // Tap on the userscreen keyboard
    }

    /// <summary>
    /// Item that reports its own analytics event. TrackAnalyticsEvent sends it using eventType and
    /// analyticsId.
    /// </summary>
    public interface IAnalyticsItem
    {
        AnalyticsEventTypeEnum eventType { get; }
        string analyticsId { get; }
        void TrackAnalyticsEvent();
    }
}

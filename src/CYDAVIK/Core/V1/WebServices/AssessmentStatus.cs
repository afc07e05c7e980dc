namespace CYDAVIK.Core.V1.WebServices
{
    /// <summary>
    /// The state of an assessment instance, sent by name.
    /// </summary>
    public enum AssessmentStatus
    {
        START,
        STOP,
        CANCEL,
        COMPLETED
    }
}

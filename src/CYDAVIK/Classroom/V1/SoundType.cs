namespace CYDAVIK.Classroom.V1
{
    /// Defines the type of sound inside the Sounds table
    public enum SoundType
    {
        /// <summary>
        /// CONTENT is 0. The values index the Sounds table types.
        /// </summary>
        CONTENT = 0,
        ROLLOVER,
        BACKGROUND
    };
}

namespace CYDAVIK.StudentHomepage.V1
{
    /// <summary>
    /// The kinds of button the homepage lays out.
    /// </summary>
    public enum StudentHomepageButtonType
    {
        CLASSROOM,
        MY_LEARNING_PATH,
        ZOO,
        MAP,
        FARM,
        WHATSNEW,
        FEATURED_ACTIVITIES,
        THINGS_TO_DO,
        BASICS
    }
}

namespace CYDAVIK.SubjectPage
{
    /// <summary>
    /// What a subject page showed when it was left: the category, the subcategory, the scroll of
    /// the activities and when (UTC ticks).
    /// </summary>
    public class SessionData
    {
        public string SelectedCategory { get; set; }

        public string SelectedSubcategory { get; set; }

        public float ActivityVerticalNormalizedPosition { get; set; }

        public long CurrentTime { get; set; }

        /// <summary>
        /// Set on data read back from a saved session, so the page restores its scroll position.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool UpdateSession { get; set; }
    }
}

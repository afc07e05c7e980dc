/*
 * Pairs a URL with the IconManager callback to run for it.
 */
namespace CYDAVIK.Classroom.SubjectPage
{
    public struct UrlWithCallback
    {
        public string m_url;
        public IconManager.IconLoadedDelegate m_callback;
    }
}

/*
 * Kinds of link, with NONE as the zero default.
 */
namespace CYDAVIK.Classroom.V1
{
    public enum LinkType
    {
        NONE = 0,
        NATIVE,
        UNITY,
        ACTIVITY_GROUP
    }
}

/*
 * Difficulty levels for paint-by-example, with BEGINER as the zero default.
 */
namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public enum LevelDifficulty
    {
        BEGINER,
        CHALLENGE,
        SUPER_CHALLENGE,
    }
}

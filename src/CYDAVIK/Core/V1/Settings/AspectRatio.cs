/*
 * Aspect ratios named width then height, such as 16:9, plus UNKNOWN.
 */
namespace CYDAVIK.Core.V1.Settings
{
    public enum AspectRatio
    {
        WIDE_16_9,
        WIDE_16_10,
        STANDARD_3_2,
        STANDARD_4_3,
        UNKNOWN
    }
}

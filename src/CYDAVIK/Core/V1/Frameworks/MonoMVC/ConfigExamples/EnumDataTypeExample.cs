/*
 * Sample enum for config examples, with three values starting at zero.
 */
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
    public enum EnumDataTypeExample
    {
        first,
        second,
        third
    }
}

/*
 * Blend modes for doodle drawing; NORMAL is the zero default.
 */
namespace CYDAVIK.Core.V1.Doodle
{
	public enum BlendMode
	{
		NORMAL,
		MULT,
		ADD
	}
}

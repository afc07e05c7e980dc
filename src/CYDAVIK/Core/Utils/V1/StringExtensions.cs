/*
 * Cuts substrings around markers, returning an empty string whenever a marker is missing. After
 * takes the text past the last match of a, e.g. "a=b=c".After("=") gives "c". Between spans from
 * the first a to the last b, so "[x][y]".Between("[", "]") gives "x][y". Before takes the text
 * ahead of the first match.
 */
namespace CYDAVIK.Core.Utils.V1
{
	public static class StringExtensions
	{

		public static string After(this string value,  string a)
		{
			int posA = value.LastIndexOf(a);
			
			if (posA == -1)
			{
				return string.Empty;
			}
			
			int adjustedPosA = posA + a.Length;
			
			if (adjustedPosA >= value.Length)
			{
				return string.Empty;
			}
			
			return value.Substring(adjustedPosA);
		}
		
		public static string Between(this string value,  string a,  string b)
		{
			int posA = value.IndexOf(a);
			int posB = value.LastIndexOf(b);
			
			if (posA == -1)
			{
				return string.Empty;
			}
			
			if (posB == -1)
			{
				return string.Empty;
			}
			
			int adjustedPosA = posA + a.Length;
			
			if (adjustedPosA >= posB)
			{
				return string.Empty;
			}
			
			return value.Substring(adjustedPosA, posB - adjustedPosA);
		}
		
		public static string Before(this string value,  string a)
		{
			int posA = value.IndexOf(a);
			
			if (posA == -1)
			{
				return string.Empty;
			}
			
			return value.Substring(0, posA);
		}
	}
}

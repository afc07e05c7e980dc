using UnityEngine;
using System.Text.RegularExpressions;

namespace CYDAVIK.PA.V1.Utils
{
	public static class Extensions 
	{
		/// <summary>
		/// Char of the range of of bulletpoint characters 8226.
		/// </summary>
		static readonly char BLACK_BULLETPOINT = '•'; //8226;
		
		/// <summary>
		/// Array of tags to replace as blanks
		/// </summary>
		static readonly string[] BLANK_TAGS = new string[]{"<ul>", "</ul>"};


		/// <summary>
		/// Turns simple HTML into Unity rich text. The order matters: whitespace is collapsed
		/// first, then block tags become newlines. The newlines created later are not collapsed
		/// again.
		/// </summary>
		public static string ParseMarkup(this string rawString)
		{
			string formattedHeading = string.Empty;
			
			string localText = rawString;
			
			// Remove whitespace
			localText = Regex.Replace(localText,">\\s+<", "><");
			
			// Remove all Newlines and Carriage returns
			localText = localText.Replace("System.Environment.NewLine",string.Empty);
			localText = localText.Replace("\r\n",string.Empty);
			localText = localText.Replace("\n", string.Empty);
			
			// Convert all whitespace into a single space
			localText = Regex.Replace(localText,"\\s+", " ");
			
			// Strip whitespace between tags
			localText = Regex.Replace(localText,">\\s+",">");
			localText = Regex.Replace(localText,"\\s+<","<");
			
			// Add space between text and <i> <b> or <u>
			localText = Regex.Replace(localText,"([^>])<([iubs])", "$1 <$2");
			
			// Setup paragraph tags (new lines)
			localText = localText.Replace("<p>","\n");
			localText = localText.Replace("</p>","\n");
			
			// Setup line break (new line)
			localText = localText.Replace("<br>","\n");
			localText = localText.Replace("<br />","\n");
			localText = localText.Replace("<br/>","\n");
			
			// Setup list tags 
			localText = localText.Replace("<li>","\t" + BLACK_BULLETPOINT);
			localText = localText.Replace("</li>","\n");

			// Renames both <strong> and </strong> to the b tag. Because this runs after the step
			// at 525, the new <b> gets no space in front of it.
			localText = localText.Replace("strong>", "b>");
			localText = localText.Replace("/i>", "/i> ");
			localText = localText.Replace("/u>", "/u> ");
			localText = localText.Replace("/b>", "/b> ");
			localText = localText.Replace("&amp;", "&");
			localText = localText.Replace("&quot;", "\"");
			localText = localText.Replace("&#34;", "\"");
			
			// Remove blank tages
			foreach(string blankTag in BLANK_TAGS)
			{
				localText = localText.Replace(blankTag,(blankTag == "<ul>") ? "\n": string.Empty);
			}
			
			// Replace heading with formatted
			string searchForString = "<h2>";
			int fontSize = 5;
			
			// <h2> becomes bold text 5 points larger, using Unity's relative size syntax.
			localText = localText.Replace(searchForString, "<b><size=+" + fontSize +">");
			localText = localText.Replace(searchForString.Insert(1,"/"), "</size></b>");
			
			formattedHeading = localText;
			
			return formattedHeading;
		}
	}

}

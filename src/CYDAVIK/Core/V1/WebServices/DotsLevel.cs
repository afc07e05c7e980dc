/*
 * Level settings read from JSON, with two extra flags, auto_draw and visible_dot.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class DotsLevel : Level
	{
		[JsonProperty("auto_draw")]
		public bool m_autoDraw;

		[JsonProperty("visible_dot")]
		public bool m_visibleDot;
	}
}

/*
 * Jigsaw-specific level settings deserialized from JSON. As a Level subclass, it can serve as T
 * for PuzzleEngineInfo and StartPuzzleActivityPayload, whose level_info map holds one of these per
 * key.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class JigsawLevel : Level
	{
		/// <summary>
		/// The key background_image maps to a bool here, not to a path.
		/// </summary>
		[JsonProperty("background_image")]
		public bool m_hasBackgroundImage;

		[JsonProperty("background_opacity")]
		public float m_backgroundOpacity;

		[JsonProperty("shape_overlay")]
		public bool m_hasShapeOverlay;

		[JsonProperty("rotation")]
		public bool m_rotation;

		[JsonProperty("rotation_angle")]
		public float m_rotationAngle;
		
		[JsonProperty("rows")]
		public int m_rows;
		
		[JsonProperty("columns")]
		public int m_columns;

		[JsonProperty("hint_button")]
		public bool m_hasHintButton;

		[JsonProperty("click_to_snap")]
		public bool m_clickToSnap;

		/// <summary>
		/// The JSON key hint_time fills a field named for a duration.
		/// </summary>
		[JsonProperty("hint_time")]
		public float m_hintDuration;

		[JsonProperty("amount_to_snap")]
		public float m_amountToSnap;
	}


}

/*
 * JSON model for a paint-by level, plus DotsInfo, which splits a colon-separated point entry and
 * reads numbers out of its parts.
 */
using Newtonsoft.Json;

using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
	public class PaintByLevel : Level
	{
		[JsonProperty("allow_incorrect")]
		public bool m_allowIncorrect;

		[JsonProperty("slices_number")]
		public int m_slicesNumber;

		[JsonProperty("image_name")]
		public string m_imageName;

		[JsonProperty("toolbox_labels")]
		public string[] m_toolboxLabels;

		[JsonProperty("toolbox_colors")]
		public Color32[] m_toolboxColors;

		[JsonProperty("slices_colors")]
		public int[] m_slicesColors;
	}

	public class DotsInfo
	{
		public System.Int32 m_X
		{
			get
			{
				// Parts are read by position: "12:34:x:5" gives X 12, Y 34 and piece 5, with part
				// 2 unread. Too few parts give -1, and text that is not a 16-bit integer makes
				// Convert.ToInt16 throw.
				if(idXY != null && idXY.Length > 1)
				{
					return System.Convert.ToInt16(idXY[0]);
				}
				return -1;
			}
		}

		public System.Int32 m_Y
		{
			get
			{
				if(idXY != null && idXY.Length > 1)
				{
					return System.Convert.ToInt16(idXY[1]);
				}
				return -1;
			}
		}

		public System.Int32 m_pieceId
		{
			get
			{
				if(idXY != null && idXY.Length > 3)
				{
					return System.Convert.ToInt16(idXY[3]);
				}
				return -1;
			}
		}

		public DotsInfo(){ }

		public DotsInfo(string inputIdXY)
		{
			if(inputIdXY != null)
			{
				idXY = inputIdXY.Split(':');
			}
		}

		private string[] idXY;
	}
}

/*
 * JSON models for an art activity. ArtEngineInfo adds a level_info map of levels keyed by string
 * and an art_info block holding the activity id, trace image, colour lists and point list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
	public class ArtEngineInfo<T> : EngineInfo where T : Level
	{
		[JsonProperty("level_info")]
		public Dictionary<string, T> m_levelInfo = new Dictionary<string, T>();

		[JsonProperty("art_info")]
		public ArtInfo m_artInfo = new ArtInfo();
	}

	public class ArtInfo
	{
		[JsonProperty("activity_id")]
		public int m_activityId;

		[JsonProperty("trace_image")]
		public string m_fileName = string.Empty;

		[JsonProperty("available_colors")]
		public List<Color32> m_availableColors;

		[JsonProperty("text_colors")]
		public List<Color32> m_textColors;

		[JsonProperty("point_list")]
		protected string[] m_dots;

		private List<DotsInfo> m_dotsInfo;

		public List<DotsInfo> dotsInfo
		{
			get
			{
				// Each read rebuilds the list from point_list and drops its final entry. When
				// point_list is null, the last built list, or null, is returned.
				if(m_dots != null)
				{
					var d = new List<DotsInfo>();

					foreach(var item in m_dots)
					{
						d.Add(new DotsInfo(item));
					}

					d.RemoveAt(d.Count - 1);

					m_dotsInfo = d;
				}

				return m_dotsInfo;
			}
		}
	}

	public class ArtLevel : Level
	{
	}
}

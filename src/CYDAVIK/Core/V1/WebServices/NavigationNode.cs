/*
 * One node of a navigation tree read from JSON; SubjectPagesPayload holds an array of them, and
 * each node nests its children recursively.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
	public class NavigationNode
	{
		[JsonProperty("navigation_node_id")]
		public string m_id;

		[JsonProperty("navigation_node_label")]
		public string m_label;

		[JsonProperty("navigation_node_key")]
		public string m_key;

		/// <summary>
		/// The node's own id and page id are strings, but the parent id is an int.
		/// </summary>
		[JsonProperty("navigation_node_parent_id")]
		public int m_parentId;

		[JsonProperty("navigation_node_sequence")]
		public int m_sequence;

		[JsonProperty("navigation_node_depth")]
		public int m_depth;
		
		[JsonProperty("navigation_id")]
		public int m_navigationId;

		[JsonProperty("page_id")]
		public string m_pageId;

		/// <summary>
		/// Starts empty, so a node whose JSON has no child_nodes key gets an empty list.
		/// </summary>
		[JsonProperty("child_nodes")]
		public List<NavigationNode> m_childNodes = new List<NavigationNode>();
	}
}

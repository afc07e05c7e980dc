/*
 * Builds a URL from parts that subclasses set: uri joins base, repository, API version, data
 * format, namespace, class and method in that order with no separators added, and endpoint joins
 * only the last three.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
	public class Endpoint : MonoBehaviour 
	{
        protected string m_baseUrl = "http://dev.test.learning-app.example";
		protected string m_repository = string.Empty;
		protected string m_apiVersion = string.Empty;
		protected string m_dataFormat = "/json";
		
		protected string m_namespace = string.Empty;
		protected string m_className = string.Empty;
		protected string m_methodName = string.Empty;
		
		protected string m_uri = string.Empty;
		protected string m_endpoint = string.Empty;
		
		public string endpoint { get { return m_namespace + m_className + m_methodName; } }
		/// <summary>
		/// With every part at its default, this is the base URL followed by "/json".
		/// </summary>
		public string uri { get { return m_baseUrl + m_repository + m_apiVersion + m_dataFormat + m_namespace + m_className + m_methodName; } }
	}
}

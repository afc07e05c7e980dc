/*
 * Static shortcuts that forward text and byte requests unchanged to NetworkController.instance;
 * calling them before any controller has run Awake throws NullReferenceException.
 */
using System;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	/// <summary>
	/// Also the base type for modules, such as the one NetworkController registers under "Files".
	/// </summary>
	public class NetworkModule
	{
		public static void SendConfigRequest (string url, Action<string> externaLcallback, Action<string> externaLcallbackFail, Action<string> internalCallback)
		{
			NetworkController.instance.SendConfigRequest (url, externaLcallback, externaLcallbackFail, internalCallback);
		}

		public static void SendBytesgRequest (string url, Action<byte[]> externaLcallback, Action<string> externaLcallbackFail, Action<byte[]> internalCallback)
		{
			NetworkController.instance.SendBytesRequest (url, externaLcallback, externaLcallbackFail, internalCallback);
		}

	}
}

using System;
using BestHTTP;
using System.Threading;

namespace CYDAVIK.Core.Utils.V2
{
	public static class UrlExtensions
	{
		public const string CONTENT_DISPOSITION = "content-disposition";

		/// <summary>
		/// Blocks with 100 ms sleeps until a non-empty body arrives or the request ends. The
		/// returned response may be null or empty if the request failed.
		/// </summary>
		public static HTTPResponse DownloadContent(this Uri url)
		{
			HTTPRequest request = new HTTPRequest(url);
			
			request.Send();
			
			while (request.State < HTTPRequestStates.Finished && (request.Response == null || string.IsNullOrEmpty(request.Response.DataAsText)))
			{
				Thread.Sleep(100);
			}
			
			return request.Response;
		}
		
		/// <summary>
		/// Only a quoted Content-Disposition filename is parsed. An unquoted one gives an empty
		/// string.
		/// </summary>
		public static string GetFilename(this HTTPResponse resp)
		{
			if (resp.Headers.ContainsKey(CONTENT_DISPOSITION))
			{
				return resp.Headers[CONTENT_DISPOSITION][0].After("filename=\"").Before("\"");
			}
			
			if (resp.Headers.ContainsKey("filename"))
			{
				return resp.Headers["filename"][0];
			}
			
			return string.Empty;
		}
	}
}

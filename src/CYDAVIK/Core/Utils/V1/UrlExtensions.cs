using System;
using BestHTTP;
using System.Threading;

namespace CYDAVIK.Core.Utils.V1
{
	public static class UrlExtensions
	{
		public const string CONTENT_DISPOSITION = "content-disposition";

		/// <summary>
		/// Polls every 100 ms on the calling thread until the request finishes, fails or times out.
		/// The returned response is null when the request did not complete.
		/// </summary>
		public static HTTPResponse DownloadContent(this Uri url)
		{
			HTTPRequest request = new HTTPRequest(url);
			
			request.Send();
			
			while (request.State < HTTPRequestStates.Finished)
			{
				Thread.Sleep(100);
			}
			
			return request.Response;
		}
		
		/// <summary>
		/// Looks at Content-Disposition first and then a plain "filename" header. The header lookup
		/// is case-sensitive against the lower-case key.
		/// </summary>
		public static string GetFilename(this HTTPResponse resp)
		{
			if (resp.Headers.ContainsKey(CONTENT_DISPOSITION))
			{
				// Only a quoted filename is found. For example attachment; filename="p.zip" gives
				// p.zip, while an unquoted value gives an empty string.
				var temp = resp.Headers[CONTENT_DISPOSITION][0].After("filename=\"");
				return temp.Before("\"");
			}
			
			if (resp.Headers.ContainsKey("filename"))
			{
				return resp.Headers["filename"][0];
			}
			
			return string.Empty;
		}
	}
}

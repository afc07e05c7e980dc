/*
 * Base for singleton downloaders that fetch a list of URLs with at most queueSize running at once.
 * Download resets the counters and starts the first batch as coroutines, and the rest wait in
 * m_queue. A subclass pulls the next URL by calling CheckQueue when a file finishes. Subclasses
 * raise m_downloadedFiles and call CheckProgress, which reports progress and fires completion once
 * the count equals the total.
 */
using System.Collections.Generic;

using System;
using System.Collections;
using System.Linq;

namespace CYDAVIK.Core.Utils.V1
{
	public abstract class BaseUpdater<T> : BaseSingleton<T>, IUpdater where T : UnityEngine.MonoBehaviour
	{
		public int downloadedFiles { get { return m_downloadedFiles; } }

		public int queueSize { get; set; }
		public Action onDownloadComplete { get; set; }
		public Action<int,int>	onDownloadProgress { get; set; }
		public int totalFiles { get { return m_totalFiles; } }

		protected int m_downloadedFiles;
		protected int m_totalFiles;
		/// <summary>
		/// Created in Awake and not cleared by Download, so URLs left from an earlier batch stay
		/// queued.
		/// </summary>
		protected Queue<string> m_queue;

		public virtual void Download(List<string> urls, string pathToSave)
		{
			m_downloadedFiles = 0;
			m_totalFiles = urls.Count;

			CreateQueue(urls.ToArray(), s => StartCoroutine(Download(s, pathToSave)));
		}
		public abstract IEnumerator Download(string url, string pathToSave);

		protected void CreateQueue(string[] urls, Action<string> download)
		{
			// Example: 5 URLs with queueSize 2 queues urls[2..4] and starts urls[0] and urls[1].
			// With queueSize 0, every URL is queued and none starts here.
			if(urls.Length > queueSize)
			{
				// add rest of arhieves
				for(var i = queueSize; i < urls.Length; i++)
				{
					m_queue.Enqueue(urls[i]);
				}

				// download first
				var firstQueue = urls.Take(queueSize);

				var enumerator = firstQueue.GetEnumerator();

				while(enumerator.MoveNext())
				{
					download.Invoke(enumerator.Current);
				}
			}
			else
			{
				foreach(var url in urls)
				{
					download.Invoke(url);
				}
			}
		}
		protected void CheckQueue(Action<string> download)
		{
			if(m_queue.Any() && download != null)
			{
				download.Invoke(m_queue.Dequeue());
			}
		}

		protected void SaveFile(string fileName, string directory, byte[] fileData)
		{
			System.IO.Directory.CreateDirectory(directory);

			var path = System.IO.Path.Combine(directory, fileName);

			System.IO.File.WriteAllBytes(path, fileData);
		}

		protected IEnumerator SaveFileAsync(string fileName, string directory, byte[] fileData)
		{
			System.IO.Directory.CreateDirectory(directory);

			var fullPath = System.IO.Path.Combine(directory, fileName);

			System.IO.File.WriteAllBytes(fullPath, fileData);

			// Only clears this method's parameter; the caller's array is untouched.
			fileData = null;

			yield return null;
		}

		protected void CheckOnDownloadComplete()
		{
			if(onDownloadComplete != null && m_downloadedFiles == m_totalFiles)
			{
				onDownloadComplete.Invoke();
			}
		}

		protected void CheckProgress()
		{
			if(onDownloadProgress != null)
			{
				onDownloadProgress.Invoke(m_downloadedFiles, m_totalFiles);
			}

			CheckOnDownloadComplete();
		}

		protected void Awake()
		{
			m_queue = new Queue<string>();
		}
	}
}

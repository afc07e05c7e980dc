/*
 * Holds a download progress value and an AudioClip in two plain read-write properties, with no
 * logic between them.
 */
namespace CYDAVIK.Core.V1.Audio
{
	using UnityEngine;

	public class AudioClipStreaming
	{
		private float m_downloadedProgress;
		public float DownloadedProgress
		{
			get
			{
				return m_downloadedProgress;
			}
			set
			{
				m_downloadedProgress = value;
			}
		}

		private AudioClip m_audioClip;
		public AudioClip Clip
		{
			get
			{
				return m_audioClip;
			}
			set
			{
				m_audioClip = value;
			}
		}
	    
    }
}

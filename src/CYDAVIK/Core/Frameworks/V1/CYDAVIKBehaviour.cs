/*
 * Base component that passes Unity's Awake and Start on to overridable OnAwake and OnStart. Any
 * exception those methods throw is logged instead of propagated. It also offers level-filtered
 * wrappers over Logger and helpers that start wrapped coroutines. Subclasses should put startup
 * code in the On methods. logLevel is reset to All in Awake before OnAwake runs, so an override
 * can narrow it there.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CYDAVIK.Core.Frameworks.V1
{
	public class CYDAVIKBehaviour : MonoBehaviour
	{
		public CYDAVIKBehaviour()
		{
		}

		/// <summary>
		/// Checked as bit flags: each Log method writes only when every bit of its category is set
		/// here.
		/// </summary>
		public LogType logLevel { get; set; }

		protected void Awake()
		{
			logLevel = LogType.All;
			try
			{
				OnAwake();
			}
			catch (Exception exception)
			{
				// The exception is logged and swallowed instead of leaving Awake.
				LogException(exception);
			}
		}

		protected void Start()
		{
			try
			{
				OnStart();
			}
			catch (Exception exception)
			{
				LogException(exception);
			}
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnStart()
		{
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected void Log(object log)
		{
			if ((logLevel & LogType.Info) == LogType.Info)
			{
				// A null argument is logged as the text null instead of failing on ToString.
				Logger.Log(log != null ? log.ToString() : "null");
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected void Log(string log)
		{
			if ((logLevel & LogType.Info) == LogType.Info)
			{
				Logger.Log(log);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected void Log(string formattedString, params object[] args)
		{
			if ((logLevel & LogType.Info) == LogType.Info)
			{
				Logger.Log(formattedString, args);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected void LogWarning(string warning)
		{
			if ((logLevel & LogType.Warning) == LogType.Warning)
			{
				Logger.LogWarning(warning);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected void LogWarning(string warningFormatted, params object[] args)
		{
			if ((logLevel & LogType.Warning) == LogType.Warning)
			{
				Logger.LogWarning(warningFormatted, args);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected void LogError(string error)
		{
			if ((logLevel & LogType.Error) == LogType.Error)
			{
				Logger.LogError(error);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected void LogError(string errorFormmatted, params object[] args)
		{
			if ((logLevel & LogType.Error) == LogType.Error)
			{
				Logger.LogError(errorFormmatted, args);
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		protected void LogException(Exception exception)
		{
			if ((logLevel & LogType.Exception) == LogType.Exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Both helpers return the wrapper at once, while the wrapped routine keeps running as a
		/// coroutine of this component.
		/// </summary>
		protected CYDAVIKCoroutine<T> StartCYDAVIKCoroutine<T>(IEnumerator coroutine)
		{
			return CYDAVIKExtensition.CYDAVIKStartCoroutine<T>(this, coroutine);
		}

		protected CYDAVIKCoroutine StartCYDAVIKCoroutine(IEnumerator coroutine)
		{
			return CYDAVIKExtensition.CYDAVIKStartCoroutine(this, coroutine);
		}
	}
}

/*
 * Writes every message twice: to the Unity console, and to a shared log file opened by the static
 * constructor with the time, category and stack trace. Each file entry is framed by dashed lines
 * and flushed at once, so the file stays current if the process stops. The CYDAVIKBehaviour
 * wrappers decide by level what reaches here; these methods do no filtering of their own.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace CYDAVIK.Core.Frameworks.V1
{
	public class Logger
	{
		private static readonly string FileName;
		private static FileStream m_fileStream;
		private static TextWriter m_streamWriter;

		public Logger()
		{
		}

		/// <summary>
		/// The log file is opened once for the whole app domain in append mode, so the log grows
		/// across runs under persistentDataPath/CYDAVIK.
		/// </summary>
		static Logger()
		{
			FileName = "Log.txt";

			// The folder is created first because FileStream does not create missing directories.
			string folder = Path.Combine(Application.persistentDataPath, "CYDAVIK");
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}

			string filePath = Path.Combine(folder, FileName);
			m_fileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write);
			m_streamWriter = new StreamWriter(m_fileStream);
		}

		/// <summary>
		/// Runs when any Logger instance is finalized and closes the static writer and stream
		/// shared by all callers.
		/// </summary>
		~Logger()
		{
			if (m_streamWriter != null)
			{
				m_streamWriter.Flush();
				m_streamWriter.Close();
				m_streamWriter.Dispose();
			}

			if (m_fileStream != null)
			{
				m_fileStream.Close();
				m_fileStream.Dispose();
			}
		}

		internal static void LogException(Exception exception)
		{
			// A null exception is ignored rather than written.
			if (exception != null)
			{
				Debug.LogException(exception);
				LogLine(LogType.Exception, exception);
			}
		}

		internal static void LogError(string error)
		{
			Debug.LogError(error);
			LogLine(LogType.Error, error, null);
		}

		internal static void LogError(string errorFormmatted, object[] args)
		{
			// The console gets the formatted text, while the file gets the raw format string with
			// the arguments added as data.
			string message = string.Format(errorFormmatted, args);
			Debug.LogError(message);
			LogLine(LogType.Error, errorFormmatted, args);
		}

		internal static void LogWarning(string warningFormatted, object[] args)
		{
			string message = string.Format(warningFormatted, args);
			Debug.LogWarning(message);
			LogLine(LogType.Warning, warningFormatted, args);
		}

		internal static void LogWarning(string warning)
		{
			Debug.LogWarning(warning);
			LogLine(LogType.Warning, warning, null);
		}

		internal static void Log(string logFormatted, object[] args)
		{
			string message = string.Format(logFormatted, args);
			Debug.Log(message);
			LogLine(LogType.Info, logFormatted, args);
		}

		internal static void Log(string log)
		{
			Debug.Log(log);
			LogLine(LogType.Info, log, null);
		}

		private static void LogLine(LogType type, Exception exception)
		{
			StringBuilder builder = new StringBuilder("[" + GetCurrentTime() + "]\r\n");
			builder.Append("[" + type + "]\r\n");
			builder.Append("[Message] " + exception.Message + "\r\n");
			builder.Append("[Type] " + exception.GetType() + "\r\n");
			// The exception's own stack trace is recorded, not the stack of the logging call.
			builder.Append("[StackTrace] " + exception.StackTrace + "\r\n");

			WriteLineToFile("------------------------------------------------------------------------------------");
			WriteLineToFile(builder.ToString());
			WriteLineToFile("------------------------------------------------------------------------------------");
		}

		/// <summary>
		/// Builds the shared entry layout; with arguments present a [Data] part is added from the
		/// args array, and Environment.StackTrace records the stack at the logging call, including
		/// Logger's own frames.
		/// </summary>
		private static void LogLine(LogType type, string message, object[] args = null)
		{
			StringBuilder builder = new StringBuilder("[" + GetCurrentTime() + "]\r\n");
			builder.Append("[" + type + "]\r\n");
			builder.Append("[Message] " + message + "\r\n");
			if (args != null)
			{
				builder.Append(string.Format("[Data] {0}", args));
			}
			builder.Append("[StackTrace] " + Environment.StackTrace + "\r\n");

			WriteLineToFile("------------------------------------------------------------------------------------");
			WriteLineToFile(builder.ToString());
			WriteLineToFile("------------------------------------------------------------------------------------");
		}

		private static void WriteLineToFile(string line)
		{
			// Writes are skipped when the writer was not created.
			if (m_streamWriter != null)
			{
				m_streamWriter.WriteLine(line);
				m_streamWriter.Flush();
			}
		}

		private static string GetCurrentTime()
		{
			// Local time in the current culture's default format.
			return DateTime.Now.ToString();
		}
	}
}

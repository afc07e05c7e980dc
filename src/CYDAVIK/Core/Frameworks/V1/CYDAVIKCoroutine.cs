/*
 * Wraps an IEnumerator so it can run as a Unity coroutine that can be stopped and whose failure is
 * recorded. InternalRoutine steps the inner enumerator and yields each value on to Unity. The
 * generic form also stops at the first value of type T and exposes it as Value.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CYDAVIK.Core.Frameworks.V1
{
	public class CYDAVIKCoroutine
	{
		protected Exception m_exception;
		protected Coroutine m_coroutine;

		public CYDAVIKCoroutine()
		{
			m_exception = null;
			m_coroutine = null;
			isRunning = false;
		}

		public Coroutine routine
		{
			get
			{
				return m_coroutine;
			}
			set
			{
				m_coroutine = value;
			}
		}

		public bool isRunning { get; protected set; }

		public virtual IEnumerator InternalRoutine(IEnumerator coroutine)
		{
			isRunning = true;
			while (isRunning)
			{
				try
				{
					if (!coroutine.MoveNext())
					{
						break;
					}
				}
				catch (Exception e)
				{
					// The exception is stored and rethrown, ending the Unity coroutine with the
					// error.
					m_exception = e;
					isRunning = false;
					if (m_exception != null)
					{
						throw m_exception;
					}
					break;
				}
				yield return coroutine.Current;
			}
			isRunning = false;
		}

		/// <summary>
		/// Only clears isRunning, so the inner enumerator is not advanced again once the loop next
		/// resumes.
		/// </summary>
		public virtual void Stop()
		{
			isRunning = false;
		}
	}

	public class CYDAVIKCoroutine<T> : CYDAVIKCoroutine
	{
		private T m_ReturnVal;

		public CYDAVIKCoroutine()
		{
		}

		public T Value
		{
			get
			{
				// A failure inside the routine surfaces here; before completion, with no failure,
				// Value is default(T).
				if (m_exception != null)
				{
					throw m_exception;
				}
				return m_ReturnVal;
			}
		}

		public override IEnumerator InternalRoutine(IEnumerator coroutine)
		{
			isRunning = true;
			while (isRunning)
			{
				try
				{
					if (!coroutine.MoveNext())
					{
						break;
					}
				}
				catch (Exception e)
				{
					m_exception = e;
					break;
				}

				object yielded = coroutine.Current;
				// The first yielded value whose runtime type is exactly T becomes the result and
				// ends the routine. Subclasses of T and boxed conversions do not match. isRunning
				// is cleared after finishing.
				if (yielded != null && yielded.GetType() == typeof(T))
				{
					m_ReturnVal = (T)yielded;
					isRunning = false;
					yield break;
				}
				yield return coroutine.Current;
			}
			isRunning = false;
		}
	}
}

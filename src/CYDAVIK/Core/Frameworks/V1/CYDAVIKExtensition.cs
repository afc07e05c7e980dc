/*
 * Starts a coroutine wrapper on a CYDAVIKBehaviour: the wrapper is created first, its
 * InternalRoutine is handed to Unity's StartCoroutine, and the returned handle is kept in routine,
 * so callers can poll isRunning or Value.
 */
using System.Collections;

namespace CYDAVIK.Core.Frameworks.V1
{
	public static class CYDAVIKExtensition
	{
		public static CYDAVIKCoroutine<T> CYDAVIKStartCoroutine<T>(this CYDAVIKBehaviour obj, IEnumerator coroutine)
		{
			CYDAVIKCoroutine<T> cydavikCoroutine = new CYDAVIKCoroutine<T>();
			cydavikCoroutine.routine = obj.StartCoroutine(cydavikCoroutine.InternalRoutine(coroutine));
			return cydavikCoroutine;
		}

		public static CYDAVIKCoroutine CYDAVIKStartCoroutine(this CYDAVIKBehaviour obj, IEnumerator coroutine)
		{
			CYDAVIKCoroutine cydavikCoroutine = new CYDAVIKCoroutine();
			cydavikCoroutine.routine = obj.StartCoroutine(cydavikCoroutine.InternalRoutine(coroutine));
			return cydavikCoroutine;
		}
	}
}

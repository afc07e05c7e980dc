/*
 * Lazily supplies one shared component of type T. The first access to instance reuses any T found
 * in the scene, or creates a new GameObject holding one that survives scene loads. Static fields
 * belong to each closed generic type, so every T has its own instance, lock and scene-name stack.
 */
using System.Collections;
using UnityEngine;

namespace CYDAVIK.Core.Frameworks.V1
{
	public class CYDAVIKMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T m_instance;
		private static Stack m_actionStack;

		public CYDAVIKMonoSingleton()
		{
		}

		private static object m_lock = new object();
		private static bool applicationIsQuitting = false;

		public static T instance
		{
			get
			{
				if (applicationIsQuitting)
				{
					Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed on application quit. Won't create again - returning null.");
					return null;
				}

				lock (m_lock)
				{
					if (m_instance == null)
					{
						m_instance = (T)FindObjectOfType(typeof(T));

						if (m_instance == null)
						{
							GameObject singleton = new GameObject();
							m_instance = singleton.AddComponent<T>();
							singleton.name = "(Singleton) " + typeof(T).ToString();

							DontDestroyOnLoad(singleton);

							Debug.Log("[Singleton] An instance of " + typeof(T) + " is needed in the scene, so '" + singleton + "' was created with DontDestroyOnLoad.");
						}
						else
						{
							Debug.Log("[Singleton] Using instance already created: " + m_instance.gameObject.name);
						}
					}

					return m_instance;
				}
			}
		}

		public void OnDestroy()
		{
		}

		private void Awake()
		{
			// The stack is static and replaced on every Awake, so earlier pushed names are lost;
			// Push does nothing before the first Awake.
			m_actionStack = new Stack();
		}

		public void Push(string sceneName)
		{
			if (m_actionStack != null)
			{
				m_actionStack.Push(sceneName);
			}
		}
	}
}

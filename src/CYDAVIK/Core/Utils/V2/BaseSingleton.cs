/*
 * Gives each subclass type one shared component, found among the loaded objects or created on a
 * new GameObject named after the type. It is cached in a static field, which exists once per
 * closed generic type.
 */
using UnityEngine;


namespace CYDAVIK.Core.Utils.V2
{
	public class BaseSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T m_instance;

		protected BaseSingleton() { }

		public static T Instance
		{
			get
			{
				// T is bound to MonoBehaviour, so Unity's null check applies and a destroyed
				// instance is looked up again.
				if(m_instance == null)
				{
					var objects = FindObjectsOfType(typeof(T));

					if(objects.Length > 0)
					{
						if(objects.Length > 1)
						{
							Debug.LogError("In the scene more then one singletons");
						}

						m_instance = (T)objects[0];

						return m_instance;
					}

					m_instance = Create();
				}

				return m_instance;
			}
		}

		private static T Create()
		{
			GameObject go = new GameObject(typeof(T).Name);
			m_instance = go.AddComponent<T>();
			return m_instance;
		}
	}
}

/*
 * Shows one spinning image over the modal canvas while work is in progress. Static state holds a
 * single instance, its image and a shown flag. ShowLoading creates the instance when needed, shows
 * the image and starts a repeating rotation. DestroyIndicator stops the rotation and hides the
 * image but keeps the object.
 */
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class LoadingIndicator : MonoBehaviour
	{
		const string PREFAB_NAME = "LoadingIndicator";
		/// <summary>
		/// Seconds between rotation steps; at 30 degrees per step a full turn takes twelve steps,
		/// or 1.8 s.
		/// </summary>
		const float SPIN_VELOCITY = 0.15f;
		
		private static LoadingIndicator instance;
		
		/// <summary>
		/// Stops repeated ShowLoading calls from stacking extra InvokeRepeating loops.
		/// </summary>
		static bool isShowed = false;

		private static Image image;

		public static LoadingIndicator Create()
		{
			GameObject go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			go.name = PREFAB_NAME;

			// Reuses a component placed on the prefab; otherwise one is added so the rest of the
			// setup always has an instance.
			if(go.GetComponent<LoadingIndicator>() != null)
			{
				instance = go.GetComponent<LoadingIndicator>();
				
			}
			else
			{
				instance = go.AddComponent<LoadingIndicator>();	
			}

			instance.transform.SetParent(UILayer.Find().modalCanvas.transform);

			// Takes the first Image found under the instance and starts it hidden.
			image = instance.transform.GetComponentInChildren<Image>();
			image.enabled = false;

			return instance;
		}

		public static LoadingIndicator Find()
		{
			if(instance == null)
			{
				Create();
			}

			return instance;
		}

		public static void DestroyIndicator()
		{
			if(instance != null)
			{

				// Stops the spin by method name and resets the flag, so the next ShowLoading
				// starts it again.
				instance.CancelInvoke("UpdateIndicator");
				image.enabled = false;
				isShowed = false;	
			}
		}

		public static void ShowLoading()
		{
			if(isShowed)
			{
				return;
			}

			if(instance == null)
			{
				Create();
			}

			image.enabled = true;
			// Starts at once and repeats every SPIN_VELOCITY seconds.
			instance.InvokeRepeating("UpdateIndicator", 0, SPIN_VELOCITY);

			isShowed = true;
		}

		void UpdateIndicator() 
		{
			// Rotates the indicator's whole transform clockwise by 30 degrees each step.
			transform.Rotate (new Vector3 (0, 0, -30));
		}
	}
}

/*
 * Model for subpages; LoadActivityPrefab only logs the activity name it receives.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Gate;

public class SubpageModel : Model
{
	public SubpageModel()
	{
	}

	public void LoadActivityPrefab(string p_activityToLoad){
		Debug.Log("Load Activity " + p_activityToLoad); 
	}
}

/*
 * Downloads an asset bundle from url, polling each frame until the request finishes. It logs every
 * asset name in the bundle. It then takes the LayoutBundlePackage on the bundle's main GameObject
 * and requests "Panel" from it. Success instantiates the result under the scene object named
 * "Canvas"; failure logs the reason.
 */
using System;
using System.Collections;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks;
using CYDAVIK.Core.V1.Bundles;

namespace CYDAVIK.Core.V1.Bundles
{
public class BundleLoadTest : MonoBehaviour
{
      
    public string url = "http://bundles.example/unity-bundles/Android/DefaultQuality/NoVariant/TEXTURE.unity3d";

  GameObject canvas;

  IEnumerator Start()
  {
        canvas = GameObject.Find("Canvas");

    var www = new WWW(url);

    while (!www.isDone)
    {
      yield return null;
    }

    if (!String.IsNullOrEmpty(www.error))
    {
      Debug.LogError(www.error);
    }

    var bundle = www.assetBundle;

    Debug.Log(bundle);
    foreach (var item in bundle.LoadAll())
    {
        Debug.Log(item.name);
    }
    var go = bundle.mainAsset as GameObject;
    var mbp = go.GetComponent<LayoutBundlePackage>();
   
    mbp.GetAsset<UnityEngine.Object>("Panel", OnDownloadSuccess, OnDownloadFail, false);
  }

  void OnDownloadSuccess(UnityEngine.Object prefab)
  {
    GameObject screenTemp = (GameObject)Instantiate(prefab);
    // Passing false keeps the prefab's local position, rotation and scale relative to the canvas
    // instead of preserving its world placement.
    screenTemp.transform.SetParent(canvas.transform,false);
  }

   void OnDownloadFail(string reason)
  {
      Debug.LogError(reason);
  }
    
}
}

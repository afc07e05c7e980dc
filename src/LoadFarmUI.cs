/*
 * Fetches the FarmUI asset bundle and puts its prefab under this object. Start makes sure a Client
 * and a Gate exist, puts the endpoint id and the JSON bundle arguments on the gate, then sends the
 * API request. OnBundlePathRequestComplete parses the reply, joins the CDN root to the path
 * returned for the "FarmUI" key, and passes that path with the bundle info to BundleLoadTool. Only
 * a full load reaches OnFarmUIBundleLoaded, which takes the prefab out of the package and parents
 * a copy here.
 */
using UnityEngine;

using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.Bundles.V1B;

using System.Collections.Generic;
using Newtonsoft.Json;

public class LoadFarmUI : MonoBehaviour
{
    public static readonly string FARM_PREFAB_NAME = "FarmUI";
    public static readonly string BUNDLE_PACKAGE_NAME = "FarmUI.unity3d";
    public static readonly string ASSET_BUNDLE_KEY = "FarmUI";

    private static readonly string BUNDLE_PATH_INFO = "MultiBundlePathInfo";
    private static readonly string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";

    private static readonly string BUNDLE_URL = "https://qa-content.example/UnityBundle/classroom/android/sdpi/NoVariant/FarmUI.unity3d";
    private static readonly string BUNDLE_JSON_URL = "https://qa-content.example/UnityBundle/classroom/android/sdpi/NoVariant/FarmUI.unity3d_output.json";

    public string m_bundlePath;
    public string m_bundleJsonPath;

    private ApiResponse<MultiBundlePathPayload> m_multiBundlePayloadResponse;

    void Start()
    {       
        if (Client.instance == null)
        {
            Client.Create();
        }

        Gate gate = Gate.Find();

        if (gate == null)
        {
            gate = Gate.Create();
        }

        //GET the multi bundle request
        gate.pendingId = BUNDLE_PATH_ENDPOINT;
        List<BundleArguments> bundleArgs = new List<BundleArguments>();
        // Asks for a single bundle under the "FarmUI" key, with a fixed second argument.
        bundleArgs.Add(new BundleArguments(ASSET_BUNDLE_KEY, "V4_1_4"));

        // Wrapping the list in an object array makes the JSON an array whose only element is the
        // argument list.
        object[] parms = new object[] { bundleArgs };
        string jsonParm = JsonConvert.SerializeObject(parms);
		
        // The gate's pending id and parameters are set before ApiRequest is called.
        gate.pendingJsonParams = jsonParm;
        Client.instance.ApiRequest(BUNDLE_PATH_ENDPOINT, OnBundlePathRequestComplete, "farm_bundles");
    }

    //Called by a GET request when ApiResponse gets a result
    private void OnBundlePathRequestComplete(string jsonPayload)
    {
        /* //-- This section overrides the payload request 
          and replaces with a specific json and bundle path. 
        */
        m_bundlePath = BUNDLE_URL;
        m_bundleJsonPath = BUNDLE_JSON_URL;

        //Setup the json payload 
        GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload> jsonLoad =
            JsonConvert.DeserializeObject<GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload>>(
                WWW.UnEscapeURL(jsonPayload));

        // The reply is URL-unescaped before it is parsed into this nested package type.
        m_multiBundlePayloadResponse = jsonLoad.m_response;

        // A null response only logs, and no bundle load is started.
        if(m_multiBundlePayloadResponse == null)
        {
            Debug.Log("OnBundlePathRequestComplete ==> DeserializeObject failed");
        }
        else
        {
            //Start loading the asset bundle
            string bundlePath = Client.instance.cdnContentRootUrl + "/" + m_multiBundlePayloadResponse.m_payload.m_bundlePaths[ASSET_BUNDLE_KEY];
        
            Debug.Log("m_bundlePath " + bundlePath);

            // Both the path and info dictionaries are indexed by the same key, and a reply missing
            // "FarmUI" throws KeyNotFoundException.
            BundledSystemContainer bundleInfo = m_multiBundlePayloadResponse.m_payload.m_bundleInfo[ASSET_BUNDLE_KEY];

            // The partial-success and failure callbacks only log, so only a full load instantiates
            // the UI.
            BundleLoadTool.instance.LoadBundle(
                bundleInfo,
                bundlePath,
                OnFarmUIBundleLoaded,
                () => { Debug.Log("Partial success"); },
                () => { Debug.Log("Bundle load failed!"); }
            );
        }
    }

    private void OnFarmUIBundleLoaded()
    {
        //Get the FarmUI Bundle.
        GameObject farmUIResource = null;
        BundlePackage bundlePackage = null;
        // The package is looked up by its file name "FarmUI.unity3d", and the prefab inside it by
        // "FarmUI".
        bundlePackage = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(BUNDLE_PACKAGE_NAME);

        if (bundlePackage != null)
        {
            farmUIResource = bundlePackage.GetAsset(FARM_PREFAB_NAME) as GameObject;
        }
        else
        {
            Debug.LogError("Assets bundle is not loaded correctly.");
        }

        Debug.Log("Instantiating classroom object");
        GameObject newObject = (GameObject)(GameObject.Instantiate(farmUIResource));

        // Passing false as worldPositionStays keeps the prefab's own local position, rotation and
        // scale relative to this parent.
        newObject.transform.SetParent(transform, false /* Don't want to keep local transform*/);

        Debug.Log("Load Farm UI object");
        FarmLandingPage farmLandingPage = newObject.GetComponent<FarmLandingPage>();
    }
}

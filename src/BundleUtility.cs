/*
 * Downloads a JSON description of a bundle set, turns it into a BundledSystem and hands it to
 * BundleLoadTool to fetch every package. The outcome is reported through the success,
 * partial-success or fail callbacks. One BundleUtility component lives on its own GameObject, made
 * on first access through instance or Create and held in a static field. BundleLoader starts the
 * coroutine, and the resulting system stays in m_bundledSystem, exposed by bundledSystem.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Bundles;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

using CYDAVIK.Core.V1.Frameworks.SimpleJSON;

public class BundleUtility : MonoBehaviour
{
    /// <summary>
    /// Replaced by every bundleLoader run once the JSON has arrived, and null before the first
    /// successful download.
    /// </summary>
    private BundledSystem m_bundledSystem;

    #region static

    public static readonly string CONTAINER_NAME = "BundleUtility";

    private static BundleUtility m_instance;

    public static BundleUtility instance
    {
        get
        {
            if (m_instance == null)
            {
                return Create();
            }

            return m_instance;
        }
    }

    #endregion

    public BundledSystem bundledSystem
    {
        get { return m_bundledSystem; }
    }
    public static BundleUtility Create()
    {
        GameObject go = null;
        if (m_instance == null)
        {
            Debug.Log("BundleUtility: is creating a new instance, since none exist already.");
            go = new GameObject(CONTAINER_NAME);
            m_instance = go.AddComponent<BundleUtility>();
        }
        else
        {
            Debug.Log("BundleUtility: Did not create new instance, because existing instance was found. Returning.");
        }

        return m_instance;
    }

    public void BundleLoader(string jsonUrl, string bundleUrl, Action success, Action partialSuccess, Action fail)
    {
        StartCoroutine(bundleLoader(jsonUrl, bundleUrl, success, partialSuccess, fail));
    }

    private IEnumerator bundleLoader(string jsonUrl, string bundleUrl, Action success, Action partialSuccess, Action fail)
    {
        WWW www = new WWW(jsonUrl);

        yield return www;

        // When the JSON request fails, only fail runs, and m_bundledSystem keeps whatever an
        // earlier load left in it.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);

            fail();

            yield break;
        }

        string bsContainerJson = www.text;

        m_bundledSystem = new BundledSystem();

        BundledSystemContainer bsContainer = JsonConvert.DeserializeObject<BundledSystemContainer>(bsContainerJson);

        // Every package is pointed at the single bundleUrl, replacing any URL the JSON gave,
        // before the system is initialized with these packages.
        foreach (BundlePackageMetadata package in bsContainer.m_manifest.m_packages)
        {
            package.m_url = bundleUrl;
        }

        m_bundledSystem.Initialize(bsContainer.m_manifest, bsContainer.m_metadata);

        // The outer coroutine runs on this component, while LoadAllBundles starts each download on
        // BundleLoadTool's own component.
        StartCoroutine(BundleLoadTool.instance.LoadAllBundles(m_bundledSystem, success, partialSuccess, fail));
    }
}

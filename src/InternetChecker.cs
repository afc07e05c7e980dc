/*
 * Tracks whether the API server can be reached. CheckConnection returns the cached flag at once
 * and sets it false when the OS reports no network. Once more than interval seconds have passed
 * since the last finished probe, it also starts a coroutine probe that updates the flag and raises
 * OnInternetReachabilityChange.
 */
using UnityEngine;
using System.Collections;
using CYDAVIK.Core.V1.WebServices;

public static class InternetChecker {
  public class CheckerComponent: MonoBehaviour {
  }

  private static GameObject _go;
  /// <summary>
  /// Static classes cannot run coroutines, so a host GameObject with an empty MonoBehaviour is
  /// created on demand; Unity's null comparison also recreates it after it has been destroyed.
  /// </summary>
  private static GameObject go {
    get {
      if (_go == null) {
        _go = new GameObject();
        _go.AddComponent<CheckerComponent>();
        _go.name = "InternetChecker";
      }
      return _go;
    }
  }

  public static bool isInternetAvailable = true;
  
  public static float timeout = 10.0f;
  public static float interval = 5.0f;
  private static System.DateTime lastCheck = System.DateTime.MinValue;
  
  public delegate void InternetReachabilityDelegate(bool isReachable);
  public static event InternetReachabilityDelegate OnInternetReachabilityChange;

  public static bool CheckConnection() {
    switch (Application.internetReachability) {
    case NetworkReachability.NotReachable:
      isInternetAvailable = false;
      if (OnInternetReachabilityChange != null) OnInternetReachabilityChange(isInternetAvailable);
      break;
    default:
      break;
    }
    
    if (System.DateTime.Now > lastCheck.AddSeconds (interval)) {
      go.GetComponent<CheckerComponent>().StartCoroutine(IsSiteAvailable());
    }
    return isInternetAvailable;
  }

  /// <summary>
  /// The first yield moves the request to a later frame. The server is then polled each frame for
  /// up to timeout seconds, and the event fires after every probe, whether or not the flag changed.
  /// </summary>
  static IEnumerator IsSiteAvailable() {
    yield return true;
    WWW response = new WWW(Client.instance.resources.m_apiDomains["api_root_url"]);
    System.DateTime checkEnd = System.DateTime.Now.AddSeconds (timeout);
    // Reachable means the server answered before the timeout: an error reply from it still counts,
    // a request that got no reply at all does not.
    while (System.DateTime.Now < checkEnd) {
      if (response.isDone) {
        isInternetAvailable = response.responseHeaders.Count > 0;
        if (OnInternetReachabilityChange != null) OnInternetReachabilityChange(isInternetAvailable);
        lastCheck = System.DateTime.Now;
        yield break;
      }
      yield return null;
    }
    isInternetAvailable = false;
    lastCheck = System.DateTime.Now;
    if (OnInternetReachabilityChange != null) OnInternetReachabilityChange(isInternetAvailable);
  }

}

using CYDAVIK.Core.V1.Gate;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
	/// <summary>
	/// Singleton MonoBehaviour that routes API requests through the Gate and keeps pending
	/// callbacks until the answer comes back.
	/// </summary>
	public class Client : MonoBehaviour
	{
        public const string STORE_GET_KEY = "store_get";
        const string CONTAINER_NAME = "WebServicesClient";
		const string LOGIN_AS_ENDPOINT_KEY = "member_login_as";
		const string LOGIN_ENDPOINT_KEY = "member_login";
		const string API_DOMAINS_KEY = "api_domains";
        const string CDN_CONTENT_ROOT_URL_KEY = "cdn_content_root_url";
        const string REAL_CDN_CONTENT_ROOT_URL_KEY = "real_cdn_root_url";

        string m_cdnContentRootUrl = string.Empty;
        public string cdnContentRootUrl { 
            get { return m_cdnContentRootUrl; } 
            set { m_cdnContentRootUrl = value; }
        }

        string m_realCdnContentRootUrl = string.Empty;
        public string realCdnContentRootUrl { 
            get { return m_realCdnContentRootUrl; } 
            set { m_realCdnContentRootUrl = value; }
        }

		/// <summary>
		/// Set in Awake, so it stays null until the component has awoken.
		/// </summary>
		static Client m_instance;
		public static Client instance { get { return m_instance; } }
		
		ConfigLogin m_config;

		/// <summary>
		/// Reads through m_config, so using it before Awake has built the config throws.
		/// </summary>
		public bool manualLogin {
			get { return m_config.manualLogin; }
			private set { m_config.manualLogin = value; }
		}

		public string uri
		{
			get { return m_config.url; }
			private set { m_config.url = value; }
		}
		
		public string login
		{
			get { return m_config.username; } 
			private set { m_config.username = value; }
		}

		public string password
		{
			get { return m_config.password; } 
			private set { m_config.password = value; }
		}

		public string token { get; private set; }
		
		public ResourceEnumeratePayload resources { get; set; }
		
		public event Action<bool> ClientInitialized;
		public event Action<bool> UserLoggedIn;

		/// <summary>
		/// Pending resource requests, kept apart from m_pendingRequests.
		/// </summary>
		protected Dictionary<string, string> m_pendingResources = new Dictionary<string, string>();

        /// <summary>
        /// Always returns null, so callers must get the instance through the component.
        /// </summary>
        public static Client Create() {
			return null;
        }
		
		/// <summary>
		/// The object survives scene loads, and the config loads before the manualLogin check reads
		/// it.
		/// </summary>
		void Awake() 
		{
			DontDestroyOnLoad(gameObject);

			m_instance = this;
			m_config = new ConfigLogin();
			m_config.ConfigLoad();

			if( !manualLogin) {
				Initialize(null, null);
			}
		}

		/// <summary>
		/// Reads both content root URLs from the Gate's api_domains, and the resource tables when no
		/// enumeration gave them; this throws if no Gate exists yet.
		/// </summary>
		void SetResource() {
            cdnContentRootUrl = Gate.Gate.Find().GetResource(API_DOMAINS_KEY, CDN_CONTENT_ROOT_URL_KEY);
            realCdnContentRootUrl = Gate.Gate.Find().GetResource(API_DOMAINS_KEY, REAL_CDN_CONTENT_ROOT_URL_KEY);
            Debug.Log("Cdn content root url: " + cdnContentRootUrl);
            if (resources == null) {
                // With no resource enumeration, the tables come from the same resources.
                resources = new ResourceEnumeratePayload();
                foreach (var key in new[] { "api_root_url", REAL_CDN_CONTENT_ROOT_URL_KEY }) resources.m_apiDomains[key] = Gate.Gate.Find().GetResource(API_DOMAINS_KEY, key);
                foreach (var key in new[] { LOGIN_ENDPOINT_KEY, LOGIN_AS_ENDPOINT_KEY }) resources.m_apiEndpoints[key] = Gate.Gate.Find().GetResource("api_endpoints", key);
            }
		}

		/// <summary>
		/// Sets the credentials before Initialize, which reports success at once.
		/// </summary>
		public void InitializeWithParams(string uri, string login, string password, Action<bool> onInitialized, Action<bool> onLogin) {
			this.uri = uri;
			this.login = login;
			this.password = password;
			Initialize(onInitialized, onLogin);
		}

		/// <summary>
		/// Handlers add up on each call, so calling twice fires earlier callbacks again. Both
		/// events always report true, without any network call.
		/// </summary>
		public void Initialize(Action<bool> onInitialized, Action<bool> onLogin) {

			// Hooking these up here because certain signatues wont allow us to directly map these up to the Init function

			ClientInitialized += onInitialized;
			UserLoggedIn += onLogin;

			SetResource();
			if( ClientInitialized != null) {
				ClientInitialized(true);
			}
			
			if( UserLoggedIn != null) {
				UserLoggedIn(true);
			}

			// Runs after the callbacks, so requests sent from inside them do not get the
			// international flag yet.
			InitializeCookies();
		}

		private bool m_useInternationalCookie;
		private void InitializeCookies() {
			 // True only if a Gate exists and its "international_school" cookie is exactly "1".
			 m_useInternationalCookie = Gate.Gate.Find() != null && Gate.Gate.Find().GetCookie("international_school") == "1";
		}

        /// <summary>
        /// Keyed by endpoint or pending id; a newer request with the same key replaces the older
        /// callback.
        /// </summary>
        Dictionary<string, FakeRequest> m_pendingRequests = new Dictionary<string, FakeRequest>();

        /// <summary>
        /// retryCount is not stored here, so m_maxAttempts stays 0 and a null response completes at
        /// once with an empty string.
        /// </summary>
        public void ApiRequest(string endpoint, Action<string> onComplete, int retryCount = 1) {

			// The request is stored under its endpoint and the Gate is asked for the payload;
			// the pending callback is invoked once the Gate answers.

			FakeRequest request = new FakeRequest(endpoint, onComplete);
			if( !m_pendingRequests.ContainsKey(endpoint))
			{
				m_pendingRequests.Add(endpoint, request);
			} else {
			    m_pendingRequests[endpoint] = request;
            }

			if( Gate.Gate.Find() == null) {
				Gate.Gate.Create();
			}

			Gate.Gate.Find().RequestApiPayload(endpoint, endpoint);
		}
		
		/// <summary>
		/// Max attempts come from retryCount; the Gate echoes pendingId back as the request id.
		/// </summary>
		public void ApiRequest(string endpoint, Action<string> onComplete, string pendingId, int retryCount = 1) {

			// Same as ApiRequest above, except takes a specific named id to use to key this thing off of.
			// Required for POST requests because their returns need to be keyed off of something besides
			// the endpoint.

			FakeRequest request = new FakeRequest(endpoint, onComplete);
			request.m_maxAttempts = retryCount;
			if( !m_pendingRequests.ContainsKey(pendingId))
			{
				m_pendingRequests.Add(pendingId, request);
			} else {
			    m_pendingRequests[pendingId] = request;
            }
			if( Gate.Gate.Find() == null) {
				Gate.Gate.Create();
			}

			Gate.Gate.Find().RequestApiPayload(pendingId, endpoint);
		}
		
		/// <summary>
		/// Common method for sending all HTTP requests
		/// </summary>
		///
		/// <param name="url">The url to call</param>
		/// <param name="callback">The callback to execute once the request has returned</param>
		/// <returns>The request that was sent, or null if the url or callback is missing</returns>
		public BestHTTP.HTTPRequest SendHTTPRequest(string url, BestHTTP.OnRequestFinishedDelegate callback) 
		{
			// Returns null without sending when the url or callback is missing.
			if(string.IsNullOrEmpty(url) || callback == null)
			{
				return null;
			}

			// Appends with "?", so a url that already has a query string gets a second "?".
			if(m_useInternationalCookie) {
				url += "?international_school=1";
			}

			var request = new BestHTTP.HTTPRequest(new Uri(url), callback);
			request.Send();

			return request;
		}

        public BestHTTP.HTTPRequest SendHTTPRequest(string url) {
            if(string.IsNullOrEmpty(url)) {
                return null;
            }
			if(m_useInternationalCookie) {
				url += "?international_school=1";
			}
            var request = new BestHTTP.HTTPRequest(new Uri(url));
            request.Send();

            return request;
        }

        /// <summary>
        /// The pending entry stays in the map after completion. On failure or a non-success
        /// status its callback gets an empty string.
        /// </summary>
        public void OnApiRequestComplete(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) {

            switch(request.State)
            {
                case BestHTTP.HTTPRequestStates.Finished:
                    if(response.IsSuccess) 
                    {
                        try 
                        {
                            // If the request has the extra header, we know this was a POST call.
                            // POST calls are handled differently because their callback ids are random
                            // strings and are stored wtih the requests, so we look them up that way.
                            if(request.HasHeader("callbackId"))
                            {
                                List<string> headers = request.GetHeaderValues("callbackId");
                                // Only the first callbackId header value is used.
                                string callbackId = headers[0];
                                if( m_pendingRequests.ContainsKey(callbackId) && m_pendingRequests[callbackId] != null )
                                {
                                    m_pendingRequests[callbackId].m_complete(response.DataAsText);
                                }
                            } else if( m_pendingRequests.ContainsKey( request.Uri.ToString() )) {
                                m_pendingRequests[ request.Uri.ToString() ].m_complete( response.DataAsText );
                            }
                        } catch (Exception e) {
                            Debug.LogException(e, this);
                        }
                    } else {
                        Debug.LogError("Request to " + request.Uri.ToString() + " returned status code " + response.StatusCode);
                        CompleteWithEmptyReply(request);
                    }

                    break;
                // Both timeout states share this retry path.
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                case BestHTTP.HTTPRequestStates.TimedOut:
                    Debug.LogWarning("Request for url " + request.Uri.ToString() + " timed out...");
                    // Retry while the request's attempt headers allow it.

                    int attempts = 0;
                    int maxAttempts = 0;
                    if( request.HasHeader("attempts")) {
                        List<string> attemptsHeaders = request.GetHeaderValues("attempts");
                        attempts = attemptsHeaders[0].ToInt();
                    }
                    if( request.HasHeader("maxAttempts")) {
                        List<string> maxAttemptsHeaders = request.GetHeaderValues("maxAttempts");
                        maxAttempts = maxAttemptsHeaders[0].ToInt();
                    }

                    // With no attempt headers both counts are 0, so there is no retry and the
                    // callback gets an empty string. With maxAttempts 2 the request is re-sent
                    // twice.
                    if( attempts < maxAttempts ) {
                        Debug.LogWarning("Attempting request again...");
                        attempts++;

                        request.SetHeader("attempts", attempts.ToString());
                        request.Send();
                    } else {
                        CompleteWithEmptyReply(request);
                    }
                    break;
                // Any other state, such as an error or abort, completes the callback with an empty
                // string.
                default:
                    CompleteWithEmptyReply(request);
                    break;
            }
        }

        /// <summary>
        /// Completes the request's pending callback, found by its callbackId header or else by its
        /// URL, with an empty string.
        /// </summary>
        private void CompleteWithEmptyReply(BestHTTP.HTTPRequest request) {
            if(request.HasHeader("callbackId"))
            {
                List<string> headers = request.GetHeaderValues("callbackId");
                string callbackId = headers[0];
                if( m_pendingRequests.ContainsKey(callbackId) ) {
                    m_pendingRequests[callbackId].m_complete("");
                }

            } else if( m_pendingRequests.ContainsKey( request.Uri.ToString() )) {
                m_pendingRequests[ request.Uri.ToString() ].m_complete("");
            }
        }

        /// <summary>
        /// An empty message is dropped before lookup, so any pending callback for it never runs.
        /// </summary>
        public void ClientReceiveApiPayload(string message) {
            if(string.IsNullOrEmpty(message)) {
                Debug.LogError("ReceiveApiPayload from gate sent a null or empty message");
                return;
            }

            GatePackage<ApiResponse<Payload>, Payload> package = null;
            try {

                // Gate packs this up with multiple serializations, so the message
                // is unescaped before it is deserialized.
                package = JsonConvert.DeserializeObject<GatePackage<ApiResponse<Payload>, Payload>>(WWW.UnEscapeURL(message));
            } catch (Exception e) {
                Debug.LogError("" + e.ToString());
                Debug.LogError("Unable to deserialize to GatePackage. Payload: " + message);
                Debug.LogException(e);

                Debug.LogWarning("Unable to deserialize to GatePackage. Payload: " + message);

                // Try to extract the request id correctly, despite the JSON parsing not working.
                var reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(WWW.UnEscapeURL(message)));
                while(reader.Read()) {
                    if(reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value.ToString() == "requestId")
                    {
                        reader.Read();
                        if( reader.Value != null)
                        {
                            string callbackId = reader.Value.ToString();
                            if( m_pendingRequests.ContainsKey(callbackId)) {
                                m_pendingRequests[callbackId].m_complete(string.Empty);
                            }
                        }
                        return;
                    }
                }
            }

            try {
            
                // The callback is invoked with the whole message; the pending request's
                // owner decodes the payload itself.
                if( m_pendingRequests.ContainsKey(package.m_requestId) && m_pendingRequests[package.m_requestId] != null)
                {
                    if(package.m_response == null) {
                        // Ask the fake request what attempt we are on
                        FakeRequest request = m_pendingRequests[package.m_requestId];
                        // A null response is retried by re-requesting under its request id. The
                        // retry builds a new FakeRequest, so the attempt count does not carry
                        // over.
                        if(request.m_attempts < request.m_maxAttempts) {

                            request.m_attempts++;
                            this.ApiRequest(request.m_requestId, request.m_complete, 1);
                        } else {
                            request.m_complete(string.Empty);
                        }
                    } else if(m_pendingRequests[package.m_requestId].m_complete != null) {
					    // Passes the raw, still-escaped message; the callback's owner decodes it,
					    // as in GetPlaysApiResponse.Deserialize.
					    m_pendingRequests[package.m_requestId].m_complete(message);
                    } else {
                        Debug.LogError("ClientReceiveApiPayload missing callback");
                    }
				} else {
					Debug.LogWarning("Request ID " + package.m_requestId + " does not match any pending request ID stored locally.");
				}
            } catch (Exception e) {
                // The only reason to catch here is so that we don't kill the entire pending request subsystem.
                Debug.LogException(e);
            }
        }

        public void ReceiveResource(string id) {
        }

		/// <summary>
		/// Requires resources with "api_root_url" and the login endpoint; otherwise the indexer
		/// throws.
		/// </summary>
		public void Login()
		{
			// Sent as a JSON array form field: [username, password].
			var arguments = new []{ login, password };
			var jsonArguments = JsonConvert.SerializeObject(arguments);

			var request = new BestHTTP.HTTPRequest(
				new Uri(resources.m_apiDomains["api_root_url"] + resources.m_apiEndpoints[LOGIN_ENDPOINT_KEY]),
				BestHTTP.HTTPMethods.Post, OnGetLoginResponse);
			request.AddField("arguments", jsonArguments); 
			request.Send();
		}
	
		public void LoginAs(int accountId)
		{
			var arguments = new []{ accountId };
			var jsonArguments = JsonConvert.SerializeObject(arguments);
			
			var request = new BestHTTP.HTTPRequest(
				new Uri(resources.m_apiDomains["api_root_url"] + resources.m_apiEndpoints[LOGIN_AS_ENDPOINT_KEY]),
				BestHTTP.HTTPMethods.Post, OnGetLoginResponse);
			request.AddField("arguments", jsonArguments); 
			request.Send();
		}
	
		/// <summary>
		/// Stores the token in PlayerPrefs only on success; both events then fire with the success
		/// flag.
		/// </summary>
		void OnGetLoginResponse(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
		{
			ApiResponse<LoginAsPayload> loginResponse = null;
			try {
				if( response != null) {
					loginResponse = JsonConvert.DeserializeObject<ApiResponse<LoginAsPayload>>(response.DataAsText);
				}
			} catch (Exception e) {
				Debug.LogException(e, this);
			}
			if( loginResponse != null ) {
				
				if( loginResponse.m_success) {
					token = loginResponse.m_payload.m_token;
					PlayerPrefs.SetString("Client_Login_token", token);
				} else {
					Debug.LogError("Error logging in");
					Debug.LogError(response.DataAsText);
				}
				
				if( ClientInitialized != null) {
					ClientInitialized(loginResponse.m_success);
				}
				
				if( UserLoggedIn != null) {
					UserLoggedIn(loginResponse.m_success);
				}
			} else {
				Debug.LogError("Failed to deserialize payload");
				if( ClientInitialized != null) {
					ClientInitialized(false);
				}
				if( UserLoggedIn != null) {
					UserLoggedIn(false);
				}
			}
		}

		/// <summary>
		/// Handles the resource enumeration: stores the payload, then re-reads the CDN URLs.
		/// </summary>
		void OnRequestFinished(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) 
		{
			bool initSuccess = false;
			
			if( request.State != BestHTTP.HTTPRequestStates.Finished) {
				Debug.LogError(request.State);
			}

			// Returns early on failure, so ClientInitialized never fires for a failed enumeration.
			if( !response.IsSuccess) {
				Debug.LogError(response.StatusCode + ": " + response.Message + "\n" + request.Uri.ToString());
				return;
			}

			if(request.State == BestHTTP.HTTPRequestStates.Finished && response.IsSuccess)
			{
				print(response.DataAsText);
	            var initResponse = JsonConvert.DeserializeObject<ApiResponse<ResourceEnumeratePayload>>(response.DataAsText);
				resources = initResponse.m_payload;
				SetResource();
				initSuccess = true;
			} else {
				Debug.LogWarning(response.StatusCode + ": " + response.Message);
			}

			if( ClientInitialized != null) {
				ClientInitialized(initSuccess);
			}
		}

		public delegate void ClientInitializedDelegate(bool isSuccess);
        public delegate void ActivityStartedDelegate();
	}
}

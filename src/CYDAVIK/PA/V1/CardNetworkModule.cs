/*
 * Sends card API requests in two steps. It first stores the request body in Gate's
 * pendingJsonParams, then calls Client.ApiRequest with an endpoint name and the success callback.
 * The order matters: the body must be in place before the request is issued.
 */
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;
using SimpleJSON;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Gate;

namespace CYDAVIK.PA.V1
{
    public class CardNetworkModule : MonoBehaviour
    {
        public static void GetNextCardData(string jsonWithAnswer, System.Action<string> externalCallbackOk, System.Action<string> externalCallbackFail)
        {
            //Depending on state we must do some different processes, so we save the data
            Gate.Find().pendingJsonParams = jsonWithAnswer;
            Client.instance.ApiRequest("user_submit_screen", externalCallbackOk);
        }

        public static void SkipSkillData(int? instanceID, System.Action<string> externalCallbackOk)
        {
            // The skip body is a one-element JSON array of the instance id, e.g. 42 becomes
            // "[42]". instanceID must have a value, or .Value throws InvalidOperationException.
            int[] tmpArray = new int[1] { instanceID.Value };
            Gate.Find().pendingJsonParams = JsonConvert.SerializeObject(tmpArray);
            Client.instance.ApiRequest("user_skip_assessment_skill", externalCallbackOk);
        }
    }
}

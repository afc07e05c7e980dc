/*
 * Record of a pending call that Client keys by endpoint or id. ClientReceiveApiPayload retries
 * while m_attempts is below m_maxAttempts, which stays 0 unless the id-keyed ApiRequest sets it.
 */
using System;

namespace CYDAVIK.Core.V1.WebServices
{
    public class FakeRequest {
        public Action<string> m_complete;
        public string m_requestId;
        public int m_attempts = 0;
        public int m_maxAttempts = 0;
        
        public FakeRequest() {
        }

        public FakeRequest(string requestId, Action<string> complete) {
            m_complete = complete;
            m_requestId = requestId;
        }
    }
}

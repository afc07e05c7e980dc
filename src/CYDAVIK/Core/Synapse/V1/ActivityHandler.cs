/*
 * Component that Unity requires to sit beside a Transmitter on the same GameObject.
 */
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    [RequireComponent(typeof(Transmitter))]
    public class ActivityHandler : MonoBehaviour
    {	
    	private Transmitter m_transmitter;
    	private void Start () 
    	{
    	}
    }
}

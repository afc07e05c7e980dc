/*
 * Plain holder pairing a message name with its argument string. The command field starts empty.
 */
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
	public class SynapseObject {

		public string messageName;
		public string arguments;
		
    public string command = string.Empty;

		public SynapseObject( string messageName, string arguments ){

			this.messageName = messageName;
			this.arguments = arguments;
			
		}
	}

	

}

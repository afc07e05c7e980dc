/*
 * Empty base type; several response classes restrict T to its subclasses.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class Payload
	{
	}
}

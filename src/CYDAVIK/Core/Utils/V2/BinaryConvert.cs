/*
 * Round-trips objects through BinaryFormatter bytes. Serialize writes the object graph into a
 * memory stream and returns its contents, and Deserialize reads them back and casts to T.
 * Serialized types must be marked serializable, and casting to the wrong T throws.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace CYDAVIK.Core.Utils.V2
{
	public static class BinaryConvert
	{
		public static byte[] Serialize<T>(T objectToSerialize)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			MemoryStream memoryStream = new MemoryStream();
			
			binaryFormatter.Serialize(memoryStream, objectToSerialize);
			return memoryStream.ToArray();
		}
		
		public static T Deserialize<T>(byte[] byteArrayToDeserialize)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			
			using (MemoryStream memoryStream = new MemoryStream(byteArrayToDeserialize))
				return (T)binaryFormatter.Deserialize(memoryStream);
		}
	}
}

using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;


namespace CYDAVIK.Core.V1.UnityAudio
{
	/// <summary>
	/// Timestamps are used to call events at a specific time "running" a sound.
	/// Using a SortedDictionary the program lists and analyse the timestamp fastly.
	/// It is just necestary to set the timestamps to the audio class (prop timestamps)
	/// and the program check and execute events automatically. 
	/// ==========
	/// Intervalos de tempo são usados para chamar eventos em um som específico durante sua execução,
	/// usando para isso um Dictionary ordenado, que permite que o programa aceda as informações 
	/// imediatamente sem processamento adicional da lista de timestamps.
	/// Apenas é necessário criar os timestamps e chamá-los via classe Sound2D, e o programa
	/// cuida automaticamente da checagem e ativação dos eventos.
	/// </summary>
	public class Timestamp
	{
        #region Properties
        //-------------------
        public float time { get; set; } // time in seconds
        public UnityEvent unityEvent { get; set; }

        #endregion
        #region Construtores
        //-------------------
        public Timestamp()
        { 
        }
        //-------------------
        public Timestamp(float timeStamp, UnityEvent anEvent)
        { 
            time = timeStamp;
            unityEvent = anEvent;
        }
        #endregion

        /// <summary>
        /// Builds the time-to-event map from two parallel lists, which must have the same length.
        /// It returns null on bad input, and when a sound is given it attaches the map to that
        /// sound.
        /// </summary>
        public static SortedDictionary<float, Timestamp> SetTimestampsDictionary(
                                List<float> timestamps, List<UnityEvent> timestampsEvents, Sound2D soundObj = null)
		{
			SortedDictionary<float, Timestamp> dictionary = null;

			bool hasError = false;
			if(timestamps == null || timestampsEvents == null)
			{
				hasError = true;
				Debug.LogError("SetTimestampsDictionary: Null values of [timestamps] or [timestampsEvents] are not allowed.");
			}

			if(!hasError && (timestamps.Count != timestampsEvents.Count))
			{
				hasError = true;
				Debug.LogError("SetTimestampsDictionary: timestamps.Count != timestampsEvents.Count ");
			}
			
			if(!hasError)
			{
				dictionary = new SortedDictionary<float, Timestamp>();
				int count = 0;
				foreach(float time in timestamps)
				{
					Timestamp dictItem = new Timestamp(time, timestampsEvents[count]);

                    // A duplicate time throws ArgumentException, because Add does not overwrite an
                    // existing key.
                    dictionary.Add(time, dictItem);

					count += 1;
				}
			}

			if(soundObj != null)
            {
                if (dictionary != null)
				    soundObj.timestamps = dictionary;
            }

			return dictionary;
		}



	} // ::: class Timestamp :::
}

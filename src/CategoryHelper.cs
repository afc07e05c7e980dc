/*
 * On Start, logs the category mappings assigned in the inspector, serialized as JSON.
 */
using UnityEngine;
using Newtonsoft.Json;

public class CategoryHelper : MonoBehaviour {

    public CategoryMapping[] mappings;
	// Use this for initialization
	void Start ()
    {
        string data = JsonConvert.SerializeObject(mappings);
        Debug.Log(data);
	}

}

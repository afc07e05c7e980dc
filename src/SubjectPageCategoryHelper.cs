/*
 * Parses the Resources text asset Categories/dataDump into SubjectPageCategory entries and logs
 * the result as JSON on Start. Mappings are separated by '|', the categories within a mapping by
 * '~', and the fields of a category by ','.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class SubjectPageCategoryHelper : MonoBehaviour {
    public List<SubjectPageCategory> m_categories = new List<SubjectPageCategory>();

    private const string filename = "Categories/dataDump";

	// Use this for initialization
	void Start () {

        // The resource must exist, since its text is read straight away.
        TextAsset asset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
        string data = asset.text;

        string[] splitMappings = data.Split('|');
        for (int i = 0; i < splitMappings.Length; i++)
        {
            splitMappings[i] = splitMappings[i].Trim();
        }

        foreach (string mapping in splitMappings)
        {
            Debug.Log(mapping);

            // tilda between every cateogry
            string[] categories = mapping.Split('~');

            string currentId = string.Empty;

            for (int j = 0; j < categories.Length; j++)
            {
                SubjectPageCategory category = new SubjectPageCategory();

                // commas between each category attribute
                string[] splitCategory = categories[j].Split(',');
                // A five-field category carries its own ID, as in "12,Math,math,on.png,off.png". A
                // four-field one such as "Algebra,alg,on2.png,off2.png" shifts every index down by
                // one and takes the ID of the latest five-field category in the same mapping, or
                // the empty string if none came before it.
                int difference = splitCategory.Length == 5 ? 0 : 1;

                if(splitCategory.Length == 5)
                {
                    currentId = splitCategory[0].Trim();
                }

                category.m_id = currentId; 

                category.m_label = splitCategory[1 + -difference].Trim();
                category.m_apiKeys = splitCategory[2 + -difference].Trim();
                category.m_selectedIcon = splitCategory[3 + -difference].Trim();
                category.m_deselectedIcon = splitCategory[4 + -difference].Trim();

                m_categories.Add(category);
            }
        }

        string temp = JsonConvert.SerializeObject(m_categories);
        Debug.Log(temp);
    }
}

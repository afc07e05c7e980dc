/*
 * Result-screen skill group: Create instantiates the ResultSkillgroup prefab from Resources under
 * the given parent, keeping the prefab's local layout, and returns its component. Initialize then
 * sets the group label exactly as the base does.
 */
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists.Assessments
{
    public class ResultAssessmentSkillGroup : AssessmentSkillGroup
    {
        public const string PREFAB_NAME = "Assessments/Results/ResultSkillgroup";

        public static ResultAssessmentSkillGroup Create(Transform parent)
        {
            GameObject obj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<ResultAssessmentSkillGroup>();
        }

        public override void Initialize(string label)
        {
            base.Initialize(label);
        }
    }
}

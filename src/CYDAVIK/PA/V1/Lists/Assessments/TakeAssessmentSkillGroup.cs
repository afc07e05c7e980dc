/*
 * Creates a take-assessment skill group from its own Resources prefab. The `new` constant hides
 * the base PREFAB_NAME, and Initialize only passes the label to the base.
 */
using UnityEngine;

namespace CYDAVIK.PA.V1.Lists.Assessments
{
    public class TakeAssessmentSkillGroup : AssessmentSkillGroup
    {
        public new const string PREFAB_NAME = "Assessments/Skillgroup";

        public static TakeAssessmentSkillGroup Create(Transform parent)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load(PREFAB_NAME));
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<TakeAssessmentSkillGroup>();
        }

        public override void Initialize(string label)
        {
            base.Initialize(label);
        }
    }
}

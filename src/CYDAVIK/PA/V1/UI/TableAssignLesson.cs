using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// The earlier name of the assign lessons window; only an unused field of AssignLessonsModal
	/// refers to it.
	/// </summary>
	public class TableAssignLesson : MonoBehaviour
	{
	}
}

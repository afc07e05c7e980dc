/*
 * Persists the last chosen teacher string in PlayerPrefs, reports whether one is stored, and can
 * wipe both stored keys.
 */
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
	/// <summary>
	/// Persistent Save State
	/// Last Selected Classroom, Teacher
	/// </summary>
	public static class ClassroomSaveState
	{
		const string CLASSROOM_TYPE_KEY = "lastClassroomType";
		const string TEACHER_KEY = "lastClassroomTeacher";

		public static void SaveTeacher(string teacher)
		{
			PlayerPrefs.SetString(TEACHER_KEY, teacher);
			// Save writes to disk right away instead of waiting for Unity's own flush.
			PlayerPrefs.Save();
		}

		public static void Clear(){
			PlayerPrefs.DeleteKey(CLASSROOM_TYPE_KEY);
			PlayerPrefs.DeleteKey(TEACHER_KEY);
			PlayerPrefs.Save ();
		}

		public static bool GetLastTeacher(out string lastTeacher)
		{
			// Checks HasKey instead of the returned string, so a stored empty string still counts
			// as a saved teacher and returns true.
			if (PlayerPrefs.HasKey(TEACHER_KEY))
			{
				lastTeacher = PlayerPrefs.GetString(TEACHER_KEY);
				return true;
			}
			lastTeacher = null;
			return false;
		}
	}
}

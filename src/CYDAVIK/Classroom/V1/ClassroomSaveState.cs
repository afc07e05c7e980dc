/*
 * Stores the last classroom type, the default classroom type and the last teacher in PlayerPrefs
 * under fixed keys, saving after each write. Each getter returns false and a fallback when its key
 * is absent: PRE_K for the types and null for the teacher. Clear deletes all three keys, so every
 * getter falls back afterward.
 */
using CYDAVIK.Classroom.V1;
using UnityEngine;

namespace CYDAVIK.Classroom.V1 {

    public static class ClassroomSaveState {

        const string CLASSROOM_TYPE_KEY = "lastClassroomType";
        const string TEACHER_KEY = "lastClassroomTeacher";
        const string CLASSROOM_DEFAULT_TYPE_KEY = "classroomDefaultType";

        /// <summary>
        /// The enum is stored as its int value, so reordering Classroom.Type values changes what
        /// earlier saves load as.
        /// </summary>
        public static void SaveType (Classroom.Type classroomType) {
            PlayerPrefs.SetInt(CLASSROOM_TYPE_KEY, (int)classroomType);
            PlayerPrefs.Save();
        }

        public static void SaveDefaultType (Classroom.Type classroomType) {
            PlayerPrefs.SetInt(CLASSROOM_DEFAULT_TYPE_KEY, (int)classroomType);
            PlayerPrefs.Save();
        }

        public static void SaveTeacher (string teacher) {
            PlayerPrefs.SetString(TEACHER_KEY, teacher);
            PlayerPrefs.Save();
        }

        public static void Clear () {
            PlayerPrefs.DeleteKey(CLASSROOM_TYPE_KEY);
            PlayerPrefs.DeleteKey(TEACHER_KEY);
            PlayerPrefs.DeleteKey(CLASSROOM_DEFAULT_TYPE_KEY);
            PlayerPrefs.Save();
        }

        public static bool GetLastType (out Classroom.Type lastClassroomType) {
            if (PlayerPrefs.HasKey(CLASSROOM_TYPE_KEY)) {
                // The cast back is unchecked, so any stored int becomes a Classroom.Type.
                lastClassroomType = (Classroom.Type)PlayerPrefs.GetInt(CLASSROOM_TYPE_KEY);

                return true;
            }
            else {
                // Callers must check the return value to tell a real PRE_K save from the fallback.
                lastClassroomType = Classroom.Type.PRE_K;

                return false;
            }
        }

        public static bool GetDefaultType(out Classroom.Type defaultClassroomType) {
            if (PlayerPrefs.HasKey(CLASSROOM_DEFAULT_TYPE_KEY)) {
                defaultClassroomType = (Classroom.Type)PlayerPrefs.GetInt(CLASSROOM_DEFAULT_TYPE_KEY);

                return true;
            } else {
                defaultClassroomType = Classroom.Type.PRE_K;

                return false;
            }
        }

        public static bool GetLastTeacher (out string lastTeacher) {
            if (PlayerPrefs.HasKey(TEACHER_KEY)) {
                lastTeacher = PlayerPrefs.GetString(TEACHER_KEY);

                return true;
            }
            else {
                lastTeacher = null;

                return false;
            }
        }
    }
}

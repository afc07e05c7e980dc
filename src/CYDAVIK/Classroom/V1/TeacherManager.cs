/*
 * Builds a teacher from a type name and a classroom grade. The public Create turns the name into a
 * TeacherType, picks one of the four US types at random for any other name, and saves the chosen
 * name. It then hands over to the private Create, which assembles the prefab name from a base name
 * and a grade suffix and instantiates it from that grade's asset bundle. Finally it places the
 * teacher under the given parent and calls Teacher.Init with the audio request id and type.
 */
using UnityEngine;
using System;
using CYDAVIK.Core.V1.WebServices;
using GAF.Core;
using CYDAVIK.Core.V1.Audio;
using System.Text;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.Bundles.V2;
using CYDAVIK.Core.Bundles.V2A;

namespace CYDAVIK.Classroom.V1
{
	public sealed class TeacherManager
	{
		/// <summary>
		/// The first four values share their order with m_teachers and m_teacherTypeStrings, and
		/// the casts from random indices depend on that order.
		/// </summary>
		public enum TeacherType
		{
			TEACHER_WHITE,
			TEACHER_BLACK,
			TEACHER_ASIAN,
			TEACHER_LATIN,
			TEACHER_RANDOM,
			TEACHER_INTERNATIONAL,
		};

		/// <summary>
		/// This is the number of entries in m_teachers. Random.Range with ints excludes the upper
		/// bound, so the indices run from 0 to 3.
		/// </summary>
		private const int US_TYPES = 4;

		// Note that this exact spelling is required by Unity.
		private static readonly string[] m_teachers = new string[] {
			"TeacherCaucasian", // TEACHER_WHITE
			"TeacherAfrican", // TEACHER_BLACK
			"TeacherAsian", // TEACHER_ASIAN
			"TeacherHispanic" // TEACHER_LATIN
		};

		private static readonly string[] m_teacherTypeStrings = new string[]
		{
			"TEACHER_WHITE",
			"TEACHER_BLACK",
			"TEACHER_ASIAN",
			"TEACHER_LATIN",
		};

		private bool m_isAnimationPlaying;

		/// <summary>
		/// Because it is static, this holds only the clip of the most recently created teacher.
		/// </summary>
		private static GAFMovieClip m_animation;

		public static Teacher Create(string teacherType, Classroom.Type classroomType, RectTransform parent, string teacherAudio)
		{
			TeacherType type;

			// The compare is exact; any other value, including TEACHER_RANDOM or null, takes the
			// random branch.
			if (teacherType == "TEACHER_WHITE")
				type = TeacherType.TEACHER_WHITE;
			else if (teacherType == "TEACHER_BLACK")
				type = TeacherType.TEACHER_BLACK;
			else if (teacherType == "TEACHER_ASIAN")
				type = TeacherType.TEACHER_ASIAN;
			else if (teacherType == "TEACHER_LATIN")
				type = TeacherType.TEACHER_LATIN;
			else if (teacherType == "TEACHER_INTERNATIONAL")
				type = TeacherType.TEACHER_INTERNATIONAL;
			else
			{
				int randomIndex = UnityEngine.Random.Range (0, 4);
				type = (TeacherType)randomIndex;
				// The name is replaced so the saved value is a concrete type; for example, index 2
				// saves TEACHER_ASIAN.
				teacherType = m_teacherTypeStrings [randomIndex];
			}

			ClassroomSaveState.SaveTeacher (teacherType);
			return Create (type, classroomType, parent, teacherAudio);
		}

		private static Teacher Create(TeacherType teacherType, Classroom.Type classroomType, RectTransform parent, string teacherAudio)
		{
			StringBuilder builder = new StringBuilder ();

			GameObject teacherObj = null;
			switch (teacherType)
			{
			case TeacherType.TEACHER_WHITE:
				{
					builder.Append (m_teachers [0]);
					break;
				}
			case TeacherType.TEACHER_BLACK:
				{
					builder.Append (m_teachers [1]);
					break;
				}
			case TeacherType.TEACHER_ASIAN:
				{
					builder.Append (m_teachers [2]);
					break;
				}
			case TeacherType.TEACHER_LATIN:
				{
					builder.Append (m_teachers [3]);
					break;
				}
			case TeacherType.TEACHER_INTERNATIONAL:
				{
					builder.Append ("TeacherInternational");
					break;
				}
			case TeacherType.TEACHER_RANDOM:
				{
					int randomIndex = UnityEngine.Random.Range (0, US_TYPES);
					builder.Append (m_teachers [randomIndex]);
					break;
				}
			}

			// PRE_K appends K and FIRST_GRADE appends 1st, so TEACHER_ASIAN in first grade loads
			// TeacherAsian1st. Other grades add no suffix.
			switch (classroomType)
			{
			case Classroom.Type.PRE_K:
				builder.Append ("K");
				break;
			case Classroom.Type.FIRST_GRADE:
				builder.Append ("1st");
				break;
			}

			teacherObj = LoadTeacher (classroomType, builder.ToString ());

			Transform teacherPlaceholder = parent.FindChild("TeacherPlaceholder");
			// With a TeacherPlaceholder child, the teacher sits at its origin. Otherwise fixed
			// offsets are used: x -443 for the African and Caucasian prefabs and -459 for the
			// rest.
			if (teacherPlaceholder)
			{
				teacherObj.transform.SetParent (teacherPlaceholder);
				teacherObj.transform.localPosition = Vector3.zero;
			}
			else
			{
				teacherObj.transform.SetParent (parent);
				// This is a total hack to position them correctly within the space
				string teach = builder.ToString();
				if (teach.Contains ("TeacherAfrican") || teach.Contains ("TeacherCaucasian")) {
					teacherObj.transform.localPosition = new Vector3 (-443, 295, -30);
				} else {
					teacherObj.transform.localPosition = new Vector3 (-459, 295, -30);
				}
			}

			// Scale is set after reparenting, so the teacher ends at unit scale under its new
			// parent.
			teacherObj.transform.localScale = Vector3.one;

			m_animation = teacherObj.GetComponent<GAFMovieClip> ();

			Teacher teacher = teacherObj.GetComponent<Teacher> ();

			teacher.Init (teacherAudio, teacherType);

			return teacher;
		}

		private static GameObject LoadTeacher(Classroom.Type type, string prefabName)
		{
			GameObject gameObject = null;
			BundlePackage bundle = null;

			// Each grade maps to its own bundle name; any other grade logs a message and leaves
			// the bundle null.
			if (type == Classroom.Type.FIRST_GRADE)
			{
				bundle = BundleLoadTool.instance.GetBundlePackage<BundlePackage> (Classroom.BUNDLE_1ST_PACKAGE_NAME);
			}
			else if (type == Classroom.Type.PRE_K)
			{
				bundle = BundleLoadTool.instance.GetBundlePackage<BundlePackage> (Classroom.BUNDLE_K_PACKAGE_NAME);
			}
			else if (type == Classroom.Type.INT_A)
			{
				bundle = BundleLoadTool.instance.GetBundlePackage<BundlePackage> (Classroom.BUNDLE_INTA_PACKAGE_NAME);
			}
			else if (type == Classroom.Type.INT_B)
			{
				bundle = BundleLoadTool.instance.GetBundlePackage<BundlePackage> (Classroom.BUNDLE_INTB_PACKAGE_NAME);
			}
			else 
			{
				Debug.Log ("Grade does not support.");
			}

			if ( bundle != null )
			{
				gameObject = bundle.GetAsset(prefabName) as GameObject;
			}
			else 
			{
				Debug.LogError ("Assets bundle is not loaded correctly.");
			}

			// The asset is looked up by the built prefab name, and a new instance of it is
			// returned.
			return UnityEngine.Object.Instantiate ( gameObject ) as GameObject;
		}
	}
}

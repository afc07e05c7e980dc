/*
 * Pairs one button view with its behaviour and chooses the character sprite names for it. Init
 * links the view and behaviour, initializes the behaviour for a market, and passes a key/value
 * pair of sprite names to ChangeSprites. UpdateSprites repeats only that last step for a new
 * school type. Only the CLASSROOM type produces names, taken from the shared homepage payload's
 * teacher or picked at random.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Utils;
using Random = System.Random;

namespace CYDAVIK.StudentHomepage.V1
{
	/// <summary>
	/// StudentHomepageButtonViewController
	/// This is the controller/wrapper for the View of this carousel collection.
	/// Holding the view and the behaviour together,
	/// we can set the sprites here.
	/// </summary>
	public class StudentHomepageButtonViewController : MonoBehaviour
	{
		#region Variables

		[SerializeField]
		private StudentHomepageButtonView m_view;

		[SerializeField]
		private StudentHomepageButtonBehaviour m_behaviour;

		[SerializeField]
		private StudentHomepageButtonType m_buttonType = StudentHomepageButtonType.BASICS;
		#endregion

		#region Methods

		/// <summary>
		/// Find a particular buttonViewController with a matching buttonType.
		/// </summary>
		/// <param name="buttonType">Button type.</param>
		public static StudentHomepageButtonViewController Find(StudentHomepageButtonType buttonType)
		{
			// Returns the first controller in the scene whose type matches, or null when none
			// does; FindObjectsOfType skips inactive objects.
			StudentHomepageButtonViewController[] controllers = UnityEngine.Object.FindObjectsOfType<StudentHomepageButtonViewController>();
			foreach (StudentHomepageButtonViewController controller in controllers)
			{
				if (controller.m_buttonType == buttonType)
				{
					return controller;
				}
			}
			return null;
		}

		public void Init(StudentHomepage.School schoolType, MarketLocation marketLocation) {
			// Does nothing unless both references are set. The view's Init runs first, so the
			// behaviour's view link and click handlers exist before the behaviour initializes.
			if (m_view != null && m_behaviour != null) {
				m_view.Init(m_behaviour);
				m_behaviour.Init(marketLocation);
				m_behaviour.ChangeSprites(GetSpriteNamesByButtonType(m_buttonType, schoolType));
			}
		}

		public void UpdateSprites(StudentHomepage.School schoolType)
		{
			m_behaviour.ChangeSprites(GetSpriteNamesByButtonType(m_buttonType, schoolType));
		}

		private KeyValuePair<string, string> GetSpriteNamesByButtonType(StudentHomepageButtonType buttonType, StudentHomepage.School schoolType)
		{

			string spriteKey = null;
			string spriteValue = null;

			// Every button type other than CLASSROOM falls through and yields a pair of nulls.
			switch (buttonType)
			{
				case StudentHomepageButtonType.CLASSROOM:
					GetClassroomTeacherSpriteNames(schoolType, out spriteKey, out spriteValue);
					break;
			}

			return new KeyValuePair<string, string>(spriteKey, spriteValue);
		}

		private void GetClassroomTeacherSpriteNames(StudentHomepage.School schoolType, out string key, out string value)
		{
			var homepagePayload = StudentHomepageControl.homepagePayload;

			key = null;
			value = null;

			// Without a payload, a random character is chosen for PRE_K or FIRST_GRADE; any other
			// school type leaves both names null.
			if (homepagePayload == null)
			{
				if (schoolType == StudentHomepage.School.PRE_K)
				{
					key = "classroom_k_images_student_homepage";
					value = GetRandomFromList(Constants.Homepage.PreKClassroomCharactersSpriteNames);
				}

				if (schoolType == StudentHomepage.School.FIRST_GRADE)
				{
					key = "classroom_1_images_student_homepage";
					value = GetRandomFromList(Constants.Homepage.FirstGradeClassroomCharactersSpriteNames);
				}
			}
			else
			{
				// This teacher value returns nulls and skips saving a choice.
				if (homepagePayload.m_teacher == "TEACHER_INTERNATIONAL")
				{
					return;
				}

				string teacherChoice = homepagePayload.m_teacher;
				if (homepagePayload.m_teacher == "TEACHER_RANDOM")
				{
					teacherChoice = GetRandomFromList(Constants.Homepage.ClassroomTeacherCharacterKeys);
				}

				// The resolved choice is saved even when it is not in the key list.
				ClassroomSaveState.SaveTeacher(teacherChoice);

				// The key list and both sprite-name lists are parallel. A teacher at index 2 in
				// ClassroomTeacherCharacterKeys selects the sprite name at index 2 for the school,
				// and an unknown teacher gives -1 and nulls.
				int index = Constants.Homepage.ClassroomTeacherCharacterKeys.FindIndex((instance) => { return instance == teacherChoice; });
				if (index >= 0)
				{
					if (schoolType == StudentHomepage.School.PRE_K)
					{
						key = "classroom_k_images_student_homepage";
						value = Constants.Homepage.PreKClassroomCharactersSpriteNames[index];
					}

					if (schoolType == StudentHomepage.School.FIRST_GRADE)
					{
						key = "classroom_1_images_student_homepage";
						value = Constants.Homepage.FirstGradeClassroomCharactersSpriteNames[index];
					}
				}
			}
		}

		private T GetRandomFromList<T>(List<T> list)
		{
			// Creates a new System.Random on each call. With an empty list, Next returns 0 and
			// list[0] throws.
			var random = new Random();
			int index = random.Next(list.Count);
			return list[index];
		}
		#endregion
	}
}

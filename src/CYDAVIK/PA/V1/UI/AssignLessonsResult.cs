/*
 * Turns a recommend-lessons payload into the nested skill, lesson and activity lists the assign
 * lessons window shows. convertFromPayloads walks the assessment's skill ids in the payload's
 * order. It looks each skill, lesson and activity up in the payload's string-keyed dictionaries,
 * and GetState picks each lesson's state from its assignment data and progress.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.WebServices;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// The lessons an assessment's skills recommend, with their state and activities, as the assign
	/// lessons window lists them.
	/// </summary>
	public class AssignLessonsResult
	{
		public List<AssignSkillAssessmentInfo> skillAssessmenList = new List<AssignSkillAssessmentInfo>();

		/// <summary>
		/// One entry per skill of the assessment, one lesson per lesson of the skill, one activity per
		/// activity of the lesson; ids the payload does not describe are left out.
		/// </summary>
		public static AssignLessonsResult convertFromPayloads(string assessmentId, RecommendLessonPayload payload)
		{
			AssignLessonsResult result = new AssignLessonsResult();
			int[] skillIds;
			// A null payload, or an assessment with no skill list, gives an empty result rather
			// than null.
			if (payload == null || !payload.m_assessmentSkills.TryGetValue(assessmentId, out skillIds))
				return result;

			foreach (int skillId in skillIds)
			{
				// The payload's dictionaries are keyed by id text, so each int id is converted
				// before lookup: skill 12 is looked up as "12".
				string skill = skillId.ToString();
				SkillInfoPayload skillInfo;
				int[] lessonIds;
				// A skill needs both its info and its lesson list; if either is missing, the whole
				// skill is left out.
				if (!payload.m_skillInfo.TryGetValue(skill, out skillInfo) || !payload.m_skillLessons.TryGetValue(skill, out lessonIds))
					continue;

				AssignSkillAssessmentInfo skillAssessment = new AssignSkillAssessmentInfo { m_label = skillInfo.m_skillName };
				foreach (int lessonId in lessonIds)
				{
					string lesson = lessonId.ToString();
					RecommendedLessonInfo lessonInfo;
					if (!payload.m_lessonInfo.TryGetValue(lesson, out lessonInfo))
						continue;

					AssignLessonInfo assignLesson = new AssignLessonInfo { m_id = lessonId, m_label = lessonInfo.m_name };
					// A lesson with no progress entry keeps progress 0, because TryGetValue writes
					// the default value on a miss.
					payload.m_lessonProgress.TryGetValue(lesson, out assignLesson.m_progress);
					LessonActivityInfoPayload lessonState;
					// lessonState stays null when the lesson has no entry, and GetState then
					// returns UNASSIGNED.
					payload.m_lessonActivityInfo.TryGetValue(lesson, out lessonState);
					assignLesson.m_lessonState = AssignLessonInfo.GetState(lessonState, assignLesson.m_progress);

					int[] activityIds;
					Dictionary<string, LessonActivityPlaysPayload> plays;
					// plays stays null when the lesson has no play record; its activities then
					// count as not completed and are dated DateTime.MinValue.
					payload.m_lessonActivityPlays.TryGetValue(lesson, out plays);
					// A lesson without an activity list is still added, with no activities.
					if (payload.m_lessonActivities.TryGetValue(lesson, out activityIds))
					{
						foreach (int activityId in activityIds)
						{
							RecommendedLessonActivityInfo activityInfo;
							if (!payload.m_activityInfo.TryGetValue(activityId.ToString(), out activityInfo))
								continue;

							LessonActivityPlaysPayload play = null;
							if (plays != null)
								plays.TryGetValue(activityId.ToString(), out play);
							// An activity counts as completed after at least one play. Its date is
							// the last play time, read as Unix seconds and converted to local
							// time.
							assignLesson.m_activities.Add(new AssignActivityInfo {
								m_activityName = activityInfo.m_name,
								m_iconPath = activityInfo.m_icon,
								m_isCompleted = play != null && play.m_plays > 0,
								completedDate = play != null && play.m_lastPlayedTimestamp != null ? DateTimeOffset.FromUnixTimeSeconds(play.m_lastPlayedTimestamp.Value).LocalDateTime : DateTime.MinValue
							});
						}
					}
					skillAssessment.assignLessonList.Add(assignLesson);
				}
				// A skill is added even when none of its lessons were found, so its lesson list
				// can be empty.
				result.skillAssessmenList.Add(skillAssessment);
			}
			return result;
		}
	}

	public class AssignSkillAssessmentInfo
	{
		public string m_label;
		public List<AssignLessonInfo> assignLessonList = new List<AssignLessonInfo>();
	}

	public class AssignLessonInfo
	{
		public enum LessonState
		{
			UNASSIGNED,
			NOT_STARTED,
			IN_PROGRESS,
			COMPLETED
		}

		public int m_id;
		public string m_label;
		/// <summary>From 0 to 100.</summary>
		public float m_progress;
		public LessonState m_lessonState;
		internal List<AssignActivityInfo> m_activities = new List<AssignActivityInfo>();

		public IEnumerable<AssignActivityInfo> assignActivityList { get { return m_activities; } }

		/// <summary>
		/// Not assigned while the lesson has no positive assigned time; then completed, in progress or
		/// not started by its completion time and progress.
		/// </summary>
		internal static LessonState GetState(LessonActivityInfoPayload lesson, float progress)
		{
			if (lesson == null || lesson.m_assignedTimestamp == null || lesson.m_assignedTimestamp <= 0)
				return LessonState.UNASSIGNED;
			// With a positive assigned time, no completed time and progress 40, this test fails
			// and the result is IN_PROGRESS; progress 100 alone is enough for COMPLETED.
			if ((lesson.m_completedTimestamp != null && lesson.m_completedTimestamp > 0) || progress >= 100)
				return LessonState.COMPLETED;
			return progress > 0 ? LessonState.IN_PROGRESS : LessonState.NOT_STARTED;
		}
	}

	public class AssignActivityInfo
	{
		public string m_activityName;
		public bool m_isCompleted;
		public DateTime completedDate;
		public string m_iconPath;
	}
}

/*
 * Records a homepage visit as DateTime ticks in PlayerPrefs. It answers whether the last visit
 * fell on today's calendar date or whether no visit is stored. Every getter reads through
 * GetLastDayVisited, which yields null for a missing or unparseable value.
 */
using UnityEngine;
using System;

namespace CYDAVIK.StudentHomepage.V1
{
	/// <summary>
	/// Stores when the student homepage was last visited.
	/// </summary>
	public static class SHPPrefs
	{
		/// <summary>
		/// The key used when storing data.
		/// </summary>
		private const string KEY = "SHPPrefs";

		public static void LogVisited() {
            DateTime CurTime = DateTime.Now;
            // There is no PlayerPrefs.Save here, so persistence relies on Unity flushing prefs
            // later.
            PlayerPrefs.SetString(KEY, CurTime.Ticks.ToString());
        }

        public static bool GetVisitedToday()
        {
            DateTime CurTime = DateTime.Now;

            DateTime? LastTime = GetLastDayVisited();

            if (LastTime != null)
            {
                // Compares local calendar fields, not elapsed time: visits at 23:59 and 00:01 the
                // next day count as different days.
                if (CurTime.Day == LastTime.Value.Day && CurTime.Month == LastTime.Value.Month && CurTime.Year == LastTime.Value.Year)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetIsFirstVisit()
        {
            DateTime? Time = GetLastDayVisited();
            // A corrupt stored value also parses to null, so it counts as a first visit.
            return Time == null;
        }

	    public static DateTime? GetLastDayVisited()
		{
		    string LastTicks = PlayerPrefs.GetString(KEY, string.Empty);

            if (string.IsNullOrEmpty(LastTicks))
            {
                return null;
            }

            long iLastTicks;
            var WorkedStatus = long.TryParse(LastTicks, out iLastTicks);

            if (!WorkedStatus)
            {
                return null;
            }

            // Rebuilding from raw ticks gives a DateTime of unspecified kind.
            var LastTime = new DateTime(iLastTicks);
            return LastTime;
		}

	}
}

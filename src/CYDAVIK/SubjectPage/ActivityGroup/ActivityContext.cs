/*
 * Carries the activity list passed as the object state to ThreadPoolCallback, which casts it back.
 */
using System.Collections.Generic;

namespace CYDAVIK.SubjectPage.ActivityGroup
{
    internal struct ActivityContext
    {
        internal ActivityContext(List<Activity> activities)
        {
            Activities = activities;
        }

        public List<Activity> Activities { get; private set; }
    }
}

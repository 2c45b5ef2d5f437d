using SMCoreContracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapMgrContracts
{
    public static class SmActivityResultExtension
    {
        public static string GetActivityNames(this List<SmActivityResult> self)
        {
            return "The following activities failed: " + string.Join(",", self.Select(item => item.ActivityName)) + ". Please check the activities for detailed error message.";
        }

        public static string GetFormattedErrorMessage(this List<SmActivityResult> self)
        {
            // Entries with SM_NESTED_ACTIVITIES_FAILED are left out. If none remain, the result is an
            // empty string.
            return string.Join(Environment.NewLine, self.Where(item => item._errorCode != SmErrors.SM_NESTED_ACTIVITIES_FAILED).Select(item => string.Format("Activity '{0}' failed with error: {1}", item.ActivityName, item._message)));
        }
        
        public static SmJobStatus GetJobStatus(this List<SmActivityResult> self)
        {
            // All is true for an empty list, so no entries yields Warning. A single
            // non-warning entry yields Failed.
            if (self.All(item => item.IsWarning))
            {
                return SmJobStatus.Warning;
            }
            else
            {
                return SmJobStatus.Failed;
            }
        }

    }
}

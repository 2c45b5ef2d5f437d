/*
 * Reads the job Id and parent job Id from a response, returning -1 when the response has no Job;
 * self itself must not be null.
 */
using SMCoreContracts;

namespace SnapMgrHelper
{
    public static class SmResponseExtension
    {

        public static long GetJobIdOrDefault(this SmResponse self)
        {
            if (self.Job == null)
            {
                return -1;
            }
            return self.Job.Id;
        }

        public static long GetParentJobIdOrDefault(this SmResponse self)
        {
            if (self.Job == null)
            {
                return -1;
            }
            return self.Job.ParentJobID;
        }
    }
}

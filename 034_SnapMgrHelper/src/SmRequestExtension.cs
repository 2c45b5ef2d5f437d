/*
 * Reads the job Id and parent job Id from a request, returning -1 when the request has no Job;
 * self itself must not be null.
 */
using SMCoreContracts;

namespace SnapMgrHelper
{
    public static class SmRequestExtension
    {

        public static long GetJobIdOrDefault(this SmRequest self)
        {
            if (self.Job == null)
            {
                return -1;
            }
            return self.Job.Id;
        }

        public static long GetParentJobIdOrDefault(this SmRequest self)
        {
            if (self.Job == null)
            {
                return -1;
            }
            return self.Job.ParentJobID;
        }
    }
}

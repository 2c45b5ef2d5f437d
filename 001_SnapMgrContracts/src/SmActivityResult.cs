/*
 * Extends SMResult with a job id, an activity name and a warning flag, all set only by the
 * constructor. The message and error code are copied from a given SMResult. ToString formats them
 * as one line naming the job and the activity.
 */
using SMCoreContracts;
using System;

namespace SnapMgrContracts
{
    public class SmActivityResult : SMCoreContracts.SMResult
    {
        public Int64 JobId { get; private set; }
        public string ActivityName { get; private set; }
        public bool IsWarning { get; private set; }

        public SmActivityResult(SMCoreContracts.SMResult result, Int64 jobId, string activityName, bool warning)
        {
            JobId = jobId;
            IsWarning = warning;
            ActivityName = activityName;
            // Only _message and _errorCode are taken from result, and a null result throws
            // NullReferenceException here.
            _message = result._message;
            _errorCode = result._errorCode;
        }

        public override string ToString()
        {
            return string.Format("Job [{0}] Activity [{1}] failed with error: {2}", JobId, ActivityName, _message);
        }
    }
}

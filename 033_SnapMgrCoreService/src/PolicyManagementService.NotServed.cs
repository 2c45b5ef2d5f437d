using System;
using System.Collections.Generic;
using SMCoreContracts;
using SnapMgrContracts;

namespace SnapMgrCoreService
{
    /// <summary>
    /// The host keeps only the schedules of policies (create, modify, delete); the policies
    /// themselves are kept by the server, so reading, copying and validating them is not served
    /// here, as in the SQL plug-in's policy service.
    /// </summary>
    public partial class PolicyManagementService
    {
        public SmGetPolicyResponse GetPolicy(SmGetPolicyRequest request)
        {
            throw new NotImplementedException();
        }

        public SmCopyPolicyResponse CopyPolicy(SmCopyPolicyRequest request)
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetAttachedPolicy()
        {
            throw new NotImplementedException();
        }

        public SmGetPolicyNamesResponse GetPolicyNames(SmGetPolicyNamesRequest request)
        {
            throw new NotImplementedException();
        }

        public SmGetPolicyNamesByTypeResponse GetPolicyNamesByType(SmGetPolicyNamesByTypeRequest request)
        {
            throw new NotImplementedException();
        }

        public List<SmKeyValue> GetPolicyDetails(long Id, string name, string type)
        {
            throw new NotImplementedException();
        }

        public SmGetPolicySchedulerDetailsResponse GetPolicySchedulerDetails(SmGetPolicySchedulerDetailsRequest request)
        {
            throw new NotImplementedException();
        }

        public SmvalidatePolicyResponse ValidatePolicy(SmvalidatePolicyRequest request)
        {
            throw new NotImplementedException();
        }
    }
}

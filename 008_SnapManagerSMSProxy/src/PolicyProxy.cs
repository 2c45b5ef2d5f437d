/*
 * Forwards policy management operations to a remote policy service as REST POSTs. Each method
 * builds an address from the shared service file name and an operation name when a request is
 * given. It logs and sends only if the service manager reports web services in use, and otherwise
 * returns null. GetPolicySchedulerDetails and ValidatePolicy pass an extra true argument to
 * RestAdapter.Invoke. GetAttachedPolicy and GetPolicyDetails throw instead of calling out.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// Implements ISMPolicy. Every supported member maps to one operation on the policy service,
    /// and the class keeps no state besides the service file name.
    /// </summary>
    internal class PolicyProxy : ISMPolicy
    {
        /// <summary>
        /// Service file name given to ConfigureURL by every method that sends a request.
        /// </summary>
        readonly string PolicySVC = "PolicyManagementService.svc";

        public SmCreatePolicyResponse CreatePolicy(SmCreatePolicyRequest request)
        {
            // Left empty for a null request. The later steps still use it as the address.
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.PolicySVC, "CreatePolicy");
            }
            // Stays null when the web-service branch does not run.
            SmCreatePolicyResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                // CreatePolicy logs only before the call. Unlike the other policy methods, no
                // second line marks its return.
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmCreatePolicyRequest, SmCreatePolicyResponse>(request, "POST", uri);
            }

            return response;
        }

        public SmGetPolicyResponse GetPolicy(SmGetPolicyRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.PolicySVC, "GetPolicy");
            }
            SmGetPolicyResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Reply type comes from the second type argument and must match the method's
                // return type.
                response = RestAdapter.Invoke<SmGetPolicyRequest, SmGetPolicyResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmModifyPolicyResponse ModifyPolicy(SmModifyPolicyRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                // Operation name ModifyPolicy is passed literally and must match what the service
                // expects.
                uri = request.ConfigureURL(this.PolicySVC, "ModifyPolicy");
            }
            SmModifyPolicyResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmModifyPolicyRequest, SmModifyPolicyResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmDeletePolicyResponse DeletePolicy(SmDeletePolicyRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.PolicySVC, "DeletePolicy");
            }
            SmDeletePolicyResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Sends the delete request as a POST like every other operation. Nothing here
                // confirms or filters it first.
                response = RestAdapter.Invoke<SmDeletePolicyRequest, SmDeletePolicyResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmCopyPolicyResponse CopyPolicy(SmCopyPolicyRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.PolicySVC, "CopyPolicy");
            }
            SmCopyPolicyResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Copy is a single POST. Any copying of policy data happens on the service side.
                response = RestAdapter.Invoke<SmCopyPolicyRequest, SmCopyPolicyResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetPolicySchedulerDetailsResponse GetPolicySchedulerDetails(SmGetPolicySchedulerDetailsRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.PolicySVC, "GetPolicySchedulerDetails");
            }
            SmGetPolicySchedulerDetailsResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // One of the two policy calls that pass true as a fourth argument. Its effect is
                // defined in RestAdapter.
                response = RestAdapter.Invoke<SmGetPolicySchedulerDetailsRequest, SmGetPolicySchedulerDetailsResponse>(request, "POST", uri, true);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmvalidatePolicyResponse ValidatePolicy(SmvalidatePolicyRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                // Type names use a lower-case v, Smvalidate, and the operation string is
                // ValidatePolicy.
                uri = request.ConfigureURL(this.PolicySVC, "ValidatePolicy");
            }
            SmvalidatePolicyResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Second call in this class with the extra true argument, matching
                // GetPolicySchedulerDetails.
                response = RestAdapter.Invoke<SmvalidatePolicyRequest, SmvalidatePolicyResponse>(request, "POST", uri, true);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        /// <summary>
        /// This member and GetPolicyDetails take no request to build an address from; this proxy
        /// does not serve them.
        /// </summary>
        public System.Collections.Generic.List<SmKeyValue> GetAttachedPolicy()
        {
            // Throws NotImplementedException on every call, so any caller reaching this member
            // through ISMPolicy fails at once.
            throw new System.NotImplementedException();
        }

        public SmGetPolicyNamesResponse GetPolicyNames(SmGetPolicyNamesRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                uri = request.ConfigureURL(this.PolicySVC, "GetPolicyNames");
            }
            SmGetPolicyNamesResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                // Plain three-argument Invoke. The names come back in SmGetPolicyNamesResponse as
                // sent by the service.
                response = RestAdapter.Invoke<SmGetPolicyNamesRequest, SmGetPolicyNamesResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public SmGetPolicyNamesByTypeResponse GetPolicyNamesByType(SmGetPolicyNamesByTypeRequest request)
        {
            string uri = string.Empty;
            if (request != null)
            {
                // Differs from GetPolicyNames only in request type, response type and operation
                // string. The proxy does not apply any filtering by type.
                uri = request.ConfigureURL(this.PolicySVC, "GetPolicyNamesByType");
            }
            SmGetPolicyNamesByTypeResponse response = null;

            if (ServiceLocator.ServiceManager.UseWebService)
            {
                LogUtility.WriteLog("Invoking Service with : " + uri);
                response = RestAdapter.Invoke<SmGetPolicyNamesByTypeRequest, SmGetPolicyNamesByTypeResponse>(request, "POST", uri);
                LogUtility.WriteLog("Invoking Service successfully : " + uri);
            }

            return response;
        }

        public System.Collections.Generic.List<SmKeyValue> GetPolicyDetails(long Id, string name, string type)
        {
            // Throws for any id, name or type, the same as GetAttachedPolicy.
            throw new System.NotImplementedException();
        }
    }
}

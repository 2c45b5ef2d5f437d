/*
 * Forwards whole-backup and single-file restore requests to the remote RestoreService endpoint.
 * Each method builds the URL from a non-null request and the operation name. It then POSTs through
 * RestAdapter.Invoke only when ServiceLocator.ServiceManager.UseWebService is set, and otherwise
 * returns null; no logging is done.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapManager.SMSProxy
{ 
    internal class RestoreProxy :  ISMRestoreService
    {
        #region ISMRestoreService Members

        readonly string RestoreSVC = "RestoreService.svc";

        public SmRecoveryResponse RestoreBackup(SmRecoveryRequest request )
        {
            SmRecoveryResponse response = null;
            string url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, RestoreSVC, "RestoreBackup");
            }   
            // Only the Invoke assignment is guarded; the return below runs in both cases.
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SmRecoveryRequest, SmRecoveryResponse>(request, "POST", url, false, false);
            return response;
        }

        public SmRestoreFileResponse RestoreFile(SmRestoreFileRequest request)
        {
            SmRestoreFileResponse response = null;
            string url = string.Empty;
            if (null != request)
            {
                url = RestAdapter.ConfigureURL(request, RestoreSVC, "RestoreFile");
            }
            if (ServiceLocator.ServiceManager.UseWebService)
                response = RestAdapter.Invoke<SMCoreContracts.SmRestoreFileRequest, SMCoreContracts.SmRestoreFileResponse>(request, "POST", url, false, false);
            return response;

        }

        #endregion
    }
}

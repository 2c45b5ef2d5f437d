/*
 * Asks the SQL plugin, through its SqlManagementService on localhost, whether a job may run now.
 * It first records the call as a completed task on the job.
 */
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SnapMgrCoreService
{
    public class SqlCanExecute : ICanExecute
    {
        public SmCanExecuteResponse CanExecute(SmCanExecuteRequest request)
        {
            try
            {
                LogUtility.WriteLog("SqlCanExecute:CanExecute - Begin");
                UpdateJobStatusHelper.RegisterHostPluginInteraction(request, SmPluginCode.SMSQL);
                var response = RestAdapter.InvokeUrl<SmCanExecuteRequest, SmCanExecuteResponse>(request, SmPluginCode.SMSQL,
                    "SqlManagementService", "CanExecute", "http", "localhost", false, true);
                // A missing response and any exception both return null.
                // SmJobManagerConsumer.CanExecute treats null as unable to run, so the job is
                // queued.
                if (response == null)
                {
                    LogUtility.WriteLog(eLogLevel.Error, "SqlCanExecute:CanExecute - Invalid response");
                    return null;
                }
                LogUtility.WriteLog("SqlCanExecute:CanExecute - Response " + response.CanExecute);
                return response;
            }
            catch (System.Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "SqlCanExecute:CanExecute - Failed :" + ex.Message);
                return null;
            }
        }
    }
}

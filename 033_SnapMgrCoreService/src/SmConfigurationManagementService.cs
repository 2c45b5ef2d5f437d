/*
 * Runs a script-execution request through the ScriptsManager from GetScriptsManager and returns
 * its response, logging entry and exit around the call. When anything throws, the error goes to
 * SmExceptionHandler.ProcessSmError. The method then returns the response as it stood before the
 * failure, which is null if ExecuteScripts never returned.
 */
using System;
using SMCoreContracts;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using SnapManager;
using SnapMgrHelper;
using SnapMgrContracts;
using System.Data.OleDb;
using System.ServiceModel;
using System.ServiceProcess;
using SnapDrive.Pelnetia.ServiceProviders;

namespace SnapMgrCoreService
{
    public class SmConfigurationManagementService : SnapMgrHelper.SmServiceProvider, SnapMgrContracts.ISmConfigManagement
    {

        public SnapMgrContracts.SmRunScriptsResponse RunScripts(SnapMgrContracts.SmRunScriptsRequest request)
        {
            SnapMgrContracts.SmRunScriptsResponse SmRunScriptsResponse =null;
            try
            {
                SnapMgrHelper.LogManager.Log("SmConfigurationManagementService::RunScripts-Enter");
                ScriptsManager scriptsManager = ScriptsManager.GetScriptsManager();
                SmRunScriptsResponse = scriptsManager.ExecuteScripts(request);
            }
            catch (Exception ex)
            {
                SmExceptionHandler.ProcessSmError("An error occured while processing script execution request.", ex);
                return SmRunScriptsResponse;
            }
            finally
            {
                // Runs on both success and failure, so every call logs its exit.
                SnapMgrHelper.LogManager.Log("SmConfigurationManagementService::RunScripts-Exit");
            }
            return SmRunScriptsResponse;
        }
    }
}

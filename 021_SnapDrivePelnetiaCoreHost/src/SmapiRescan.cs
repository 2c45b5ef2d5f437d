/*
 * Rescans storage through the Windows Storage Management API. A full rescan calls the
 * UpdateHostStorageCache method of the MSFT_StorageSetting WMI class on the given host. A
 * single-disk rescan runs the Update-Disk cmdlet in a local PowerShell runspace. Failures are
 * logged as PelnetiaException and swallowed, so callers get no sign that a rescan failed.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.Management;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;

    public class SmapiRescan : IRescanStrategy
    {
        #region IRescanStrategy Members

        /// <summary>
        /// Rescan Disk
        /// </summary>
        public void Rescan(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ManagementPath managementPath = new ManagementPath("MSFT_StorageSetting");
                // Both the get options and the invoke options use TimeSpan.MaxValue, so the call
                // waits on the provider without a client-side timeout.
                ObjectGetOptions getOption = new ObjectGetOptions(null, System.TimeSpan.MaxValue, true);
                ManagementClass objSetting = new ManagementClass(WmiHelper.GetManagementScope(WmiHelper.ScopeStorageManagement(host)), managementPath, getOption);
                // outParams holds the method's input parameters, fetched from the class definition
                // and passed unchanged back to InvokeMethod.
                ManagementBaseObject outParams = objSetting.GetMethodParameters("UpdateHostStorageCache");
                InvokeMethodOptions invokeOption = new InvokeMethodOptions(null, System.TimeSpan.MaxValue);
                objSetting.InvokeMethod("UpdateHostStorageCache", outParams, invokeOption);
            }
            catch (Exception ex)
            {
                //DISPLAY FAIL MESSAGE
                PelnetiaException exception = new PelnetiaException("Failed to rescan disks", ex);
                PelnetiaLogger.LogError(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Has no separate path here and behaves exactly as Rescan for the same host.
        /// </summary>
        public void RescanEx(string host)
        {
            Rescan(host);
        }

        /// <summary>
        /// Unlike Rescan, this takes no host and runs on the local machine, because the runspace is
        /// created without a remote connection.
        /// </summary>
        public void RescanDisk(uint diskNumber)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    if (runspace != null)
                    {
                        runspace.Open();
                    }
                    
                    Pipeline updatePipe = runspace.CreatePipeline();
                    Command updateCmd = new Command("Update-Disk");
                    // The disk number becomes the Number parameter of Update-Disk, so disk 3 runs
                    // Update-Disk -Number 3.
                    updateCmd.Parameters.Add("Number", diskNumber);
                    updatePipe.Commands.Add(updateCmd);
                    updatePipe.Invoke();
                    PipelineStateInfo updateStatus = updatePipe.PipelineStateInfo;
                    // A pipeline that ends in any state other than Completed is logged as an error
                    // but not raised to the caller.
                    if (updateStatus.State != PipelineState.Completed)
                    {
                        PelnetiaLogger.LogError("RescanDisk with incompleted state.");
                    }
                    updatePipe.Dispose();
                }
            }
            catch (Exception ex)
            {
                //DISPLAY FAIL MESSAGE
                PelnetiaException exception = new PelnetiaException(string.Format("Failed to rescan disks {0}", diskNumber.ToString()), ex);
                PelnetiaLogger.LogError(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}

/*
 * Runs storage PowerShell cmdlets in runspaces to initialize a disk, add a partition access path
 * and set a partition's NoDefaultDriveLetter flag. InitializeDisk and MountDisk open a remote
 * runspace over WinRM to the request's host, while SetPartitionAttribute uses a local runspace.
 * Each method builds one command, invokes one pipeline, and judges success by the same rule: the
 * pipeline must complete and either report no errors or return at least one object. The runspace
 * and pipeline are created and released inside each call, so no state is kept between calls.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
namespace SnapDrive.Pelnetia.Core.Host
{
    public class CmdletDiskManagementStrategy : IDiskManagementStrategy
    {
        /// <summary>
        /// Failures are logged and rethrown as a PelnetiaException, so callers can tell whether
        /// initialization succeeded.
        /// </summary>
        public void InitializeDisk(InitializeStorageDiskRequest initializeStorageDiskRequest)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // Connects over HTTP to the standard WinRM port. The host string goes straight
                // into the URI, so it has to be a form Uri accepts there, such as a host name.
                WSManConnectionInfo connectionInfo = new WSManConnectionInfo(new Uri("http://" + initializeStorageDiskRequest.host + ":5985/wsman"));
                // Kerberos authenticates to the remote host, and Negotiate is used only for proxy
                // authentication.
                connectionInfo.AuthenticationMechanism = AuthenticationMechanism.Kerberos;
                connectionInfo.ProxyAuthentication = AuthenticationMechanism.Negotiate;
                using (Runspace runspace = RunspaceFactory.CreateRunspace(connectionInfo))
                {
                    Pipeline pipeline = null;
                    try
                    {
                        if (runspace == null)
                        {
                            throw new Exception(string.Format("failed to create runspace"));
                        }
                        runspace.Open();
                        pipeline = runspace.CreatePipeline();
                        Command wmiCommand = new Command("Initialize-Disk");
                        // Any partition style other than MBR is sent as GPT.
                        wmiCommand.Parameters.Add("Number", initializeStorageDiskRequest.diskNumber);
                        string diskType = "GPT";
                        if (initializeStorageDiskRequest.partitionStyle == PartitionStyle.MBR)
                        {
                            diskType = "MBR";
                        }
                        wmiCommand.Parameters.Add("PartitionStyle", diskType);
                        pipeline.Commands.Add(wmiCommand);
                        Collection<PSObject> results = pipeline.Invoke();
                        PipelineStateInfo psInfo = pipeline.PipelineStateInfo;
                        if (psInfo.State == PipelineState.Completed)
                        {
                            // Non-terminating errors are tolerated when the cmdlet returned any
                            // object. For example, one error and no results is a failure, while
                            // two errors and one result count as success.
                            if (pipeline.Error.Count == 0 || results.Count > 0)
                            {
                                PelnetiaLogger.LogTrace("initialized disk succesfully.");
                                return;
                            }
                            else
                            {
                                // Only the first error record is read and reported; later errors
                                // are ignored.
                                PSObject error = pipeline.Error.Read() as PSObject;
                                if (error != null)
                                {
                                    throw new Exception(error.ToString());
                                }
                            }
                        }
                        else
                        {
                            // A pipeline that did not complete, for example because it failed or
                            // was stopped, reports the reason recorded in its state.
                            throw new Exception(psInfo.Reason.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Every failure inside the runspace block reaches the outer catch as a
                        // plain Exception that carries only the message text.
                        throw new Exception(ex.Message);
                    }
                    finally
                    {
                        // This runs on the success return as well. It disposes the pipeline before
                        // closing the runspace, and the using block then disposes the runspace.
                        if (runspace != null)
                        {
                            if (pipeline != null)
                            {
                                pipeline.Dispose();
                            }
                            runspace.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The resource format string receives the inner message, and the PelnetiaException
                // keeps the caught exception as its inner exception, so the caller sees one
                // consistent type.
                string message = String.Format(SDResources.FAILED_TO_INITIALIZE_DISK, e.Message);
                PelnetiaLogger.LogError(message);
                throw new PelnetiaException(message, e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Like InitializeDisk, this logs failures and rethrows them, and it logs them with the
        /// initialize-disk message format.
        /// </summary>
        public void MountDisk(MountStorageDiskRequest mountStorageDiskRequest)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The connection is set up the same way as in InitializeDisk: WinRM over HTTP,
                // Kerberos authentication and Negotiate for the proxy.
                WSManConnectionInfo connectionInfo = new WSManConnectionInfo(new Uri("http://" + mountStorageDiskRequest.host + ":5985/wsman"));
                connectionInfo.AuthenticationMechanism = AuthenticationMechanism.Kerberos;
                connectionInfo.ProxyAuthentication = AuthenticationMechanism.Negotiate;
                using (Runspace runspace = RunspaceFactory.CreateRunspace(connectionInfo))
                {
                    Pipeline pipeline = null;
                    try
                    {
                        if (runspace == null)
                        {
                            throw new Exception(string.Format("failed to create runspace"));
                        }
                        runspace.Open();

                        pipeline = runspace.CreatePipeline();
                        // Adds mountPoint as an access path to a fixed partition of the given
                        // disk. The partition number is passed as a string, and PowerShell
                        // parameter binding converts it to the cmdlet's numeric type.
                        Command wmiCommand = new Command("Add-PartitionAccessPath");
                        wmiCommand.Parameters.Add("DiskNumber", mountStorageDiskRequest.diskNumber);
                        PelnetiaLogger.LogTrace(string.Format("DiskNumber: {0}", mountStorageDiskRequest.diskNumber));
                        string partitionNumber = "2";
                        wmiCommand.Parameters.Add("PartitionNumber", partitionNumber);
                        wmiCommand.Parameters.Add("AccessPath", mountStorageDiskRequest.mountPoint);
                        PelnetiaLogger.LogTrace(string.Format("AccessPath: {0}", mountStorageDiskRequest.mountPoint));
                        pipeline.Commands.Add(wmiCommand);
                        Collection<PSObject> results = pipeline.Invoke();
                        PipelineStateInfo psInfo = pipeline.PipelineStateInfo;
                        if (psInfo.State == PipelineState.Completed)
                        {
                            // Success is judged by the same rule as in InitializeDisk, so returned
                            // objects outweigh reported errors.
                            if (pipeline.Error.Count == 0 || results.Count > 0)
                            {
                                PelnetiaLogger.LogTrace("mounted disk succesfully.");
                                return;
                            }
                            else
                            {
                                PSObject error = pipeline.Error.Read() as PSObject;
                                if (error != null)
                                {
                                    throw new Exception(error.ToString());
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(psInfo.Reason.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                    finally
                    {
                        // The pipeline and runspace are released whether the mount succeeded or
                        // failed.
                        if (runspace != null)
                        {
                            if (pipeline != null)
                            {
                                pipeline.Dispose();
                            }
                            runspace.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string message = String.Format(SDResources.FAILED_TO_INITIALIZE_DISK, e.Message);
                PelnetiaLogger.LogError(message);
                throw new PelnetiaException(message, e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Unlike the other methods, this one reports failure through Result.SDError
        /// (FailedSetPartitionAttributes) instead of throwing. It always runs on the local
        /// machine.
        /// </summary>
        public SetPartitionAttributeResponse SetPartitionAttribute(SetPartitionAttributeRequest setPartitionAttributeRequest)
        {
            // The response starts as Success, so the normal path returns it unchanged and only the
            // catch below replaces it.
            SetPartitionAttributeResponse response = new SetPartitionAttributeResponse();
            response.Result = new SDMessage();
            response.Result.SDError = (int)HostErrorCodes.Success;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    Pipeline pipeline = null;
                    try
                    {
                        if (runspace == null)
                        {
                            throw new Exception(string.Format("failed to create runspace"));
                        }
                        runspace.Open();
                        pipeline = runspace.CreatePipeline();
                        Command wmiCommand = new Command("Set-Partition");
                        // The partition number is passed as an unsigned integer, which already
                        // matches the cmdlet's parameter type. NoDefaultDriveLetter is set to true
                        // for that partition.
                        wmiCommand.Parameters.Add("PartitionNumber", 2U);
                        wmiCommand.Parameters.Add("DiskNumber", setPartitionAttributeRequest.diskNumber);
                        PelnetiaLogger.LogTrace(string.Format("DiskNumber: '{0}'", setPartitionAttributeRequest.diskNumber));
                        wmiCommand.Parameters.Add("NoDefaultDriveLetter", true);
                        pipeline.Commands.Add(wmiCommand);
                        Collection<PSObject> results = pipeline.Invoke();
                        PipelineStateInfo psInfo = pipeline.PipelineStateInfo;
                        if (psInfo.State == PipelineState.Completed)
                        {
                            // Unlike the other methods, success does not return here; control
                            // falls through to the return after the using block.
                            if (pipeline.Error.Count == 0 || results.Count > 0)
                            {
                                PelnetiaLogger.LogTrace("set partition succesfully.");
                            }
                            else
                            {
                                PSObject error = pipeline.Error.Read() as PSObject;
                                if (error != null)
                                {
                                    throw new Exception(error.ToString());
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(psInfo.Reason.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are reduced to their message and reach the outer catch, which
                        // turns them into a response instead of an exception.
                        throw new Exception(ex.Message);
                    }
                    finally
                    {
                        if (runspace != null)
                        {
                            if (pipeline != null)
                            {
                                pipeline.Dispose();
                            }
                            runspace.Close();
                        }
                    }
                }
                // Reached only when no exception occurred, and the preset Success result is
                // returned.
                return response;
            }
            catch (Exception e)
            {
                string message = String.Format(SDResources.FAILED_TO_SET_PARTITION_ATTRIBUTE, e.Message);
                PelnetiaLogger.LogError(message);

                PelnetiaException exception = new PelnetiaException(message, e);
                // The explicit cast turns the exception into an SDMessage. SDError is assigned
                // afterwards, so whatever code the conversion set is replaced by
                // FailedSetPartitionAttributes.
                response.Result = (SDMessage)exception;
                response.Result.SDError = (int)HostErrorCodes.FailedSetPartitionAttributes;

                return response;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}

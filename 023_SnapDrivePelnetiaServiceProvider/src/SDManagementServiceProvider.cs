/*
 * Runs two file-system operations through FileSystemManager and reports failures in the response's
 * Message instead of throwing. Flushing hands the whole list over in one call. Dismounting walks
 * the list one file system at a time, so a failure on one entry does not stop the rest, and each
 * error text is appended on its own line.
 */
namespace SnapDrive.Pelnetia.ServiceProviders
{
    using System;
    using System.ServiceModel;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Pelnetia.Core.Host.FileSystemManagement;

    /// <summary>
    /// Reentrant mode runs one call at a time on an instance but lets the instance be re-entered
    /// while it is making outgoing calls.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class SDManagementServiceProvider : SDManagement
    {
        public SDFlushBufferResponse SDFlushBuffer(SDFlushBufferRequest sdFlushBufferRequest)
        {
            PelnetiaLogger.LogBeginFunction();

            SDFlushBufferResponse sdFlushBufferResponse = new SDFlushBufferResponse();
            
            try
            {
                // A null request also ends up in the catch below as a NullReferenceException. On
                // success no code is set, and the Message keeps whatever the response constructor
                // gave it.
                FileSystemManager.FlushFileSystemBuffers(sdFlushBufferRequest.fileSystems);
            }
            catch (Exception ex)
            {
                sdFlushBufferResponse.Message.SDError = SDCode.SDError_Failure;
                sdFlushBufferResponse.Message.Message = ex.Message;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return sdFlushBufferResponse;
        }

        public SDDismountVolumeAndUninstallDeviceResponse SDDismountVolumeAndUninstallDevice(SDDismountVolumeAndUninstallDeviceRequest request)
        {
            SDDismountVolumeAndUninstallDeviceResponse response = new SDDismountVolumeAndUninstallDeviceResponse();
            response.Message.SDError = SDCode.SD_SUCCESS;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                // An empty or missing list returns SDError_Invalid_Input at once; the finally
                // block still logs the function end.
                if (request == null || request.fileSystems == null || request.fileSystems.Count <= 0)
                {
                    response.Message.SDError = SDCode.SDError_Invalid_Input;
                    response.Message.Message = "No file system specified";
                    return response;
                }

                foreach (var fileSystem in request.fileSystems)
                {
                    try
                    {
                        // A non-success result is turned into an exception so that both kinds of
                        // failure reach the same catch.
                        SDMessage message = FileSystemManager.DismountVolumeAndUninstallDevice(fileSystem);
                        if (message.SDError != SDCode.SD_SUCCESS)
                        {
                            throw new PelnetiaException(message.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        PelnetiaLogger.LogError(ex.Message);

                        // Once any entry fails, the status stays at failure. Texts accumulate, so
                        // failures "a" and "b" give "a" + NewLine + "b" + NewLine.
                        lock (response) // lock to avoid threads interfering each other
                        {
                            response.Message.SDError = SDCode.SDError_Failure;
                            response.Message.Message += ex.Message + Environment.NewLine;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                response.Message.SDError = SDCode.SDError_Failure;
                response.Message.Message += ex.Message;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
    }
}

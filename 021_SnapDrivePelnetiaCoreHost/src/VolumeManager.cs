/*
 * Formats a volume over WMI and returns a description of it. FormatVolume derives the volume's WMI
 * object path from its GUID and binds a ManagementObject in the scope that
 * WmiHelper.ScopeStorageManagement gives for the request's host. It then fills the Format method's
 * parameters from the request and invokes that method. A nonzero ReturnValue is an error. Every
 * failure is logged and rethrown as a PelnetiaException, and the end of the call is logged on both
 * paths.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.Management;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using Resources;
    using SMCoreContracts;
    using Management = System.Management.Automation;
    using SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;
    using WindowsStorageManagement = SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;

    /// <summary>
    /// Holds no fields, so each call works only from its request.
    /// </summary>
    public class VolumeManager : SMCoreContracts.VolumeManagement
    {
        /// <summary>
        /// Format the volume.
        /// </summary>
        /// <param name="request">Contains the volume Guid and the format options.</param>
        /// <return>It will return the formatted volume</return>
        public FormatVolumeResponse FormatVolume(FormatVolumeRequest request)
        {
            var response = new FormatVolumeResponse();
            string ObjectPath;
            ObjectGetOptions gettingObjectOptions;
            ManagementObject Volume;
            ManagementBaseObject mimFormat;
            InvokeMethodOptions methodOptions;
            ManagementBaseObject output;
            PelnetiaException exception;
            try
            {
                // Logged inside the try so the finally block's end marker always has a matching
                // begin.
                PelnetiaLogger.LogBeginFunction();
                // Turns the volume GUID into the object path used to bind the volume below.
                ObjectPath = WindowsStorageManagement.WmiQueriesSm.volume_get_objectid(request.VolumeGuid);                
                // No context, no timeout limit, and amended qualifiers enabled.
                gettingObjectOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                Volume = new ManagementObject(WmiHelper.ScopeStorageManagement(request.Host), ObjectPath, gettingObjectOptions);
                // Gets a parameter object shaped to the Format method's inputs, which is then
                // filled and passed to InvokeMethod.
                mimFormat = Volume.GetMethodParameters("Format");
                mimFormat["FileSystemLabel"] = request.FileSystemLabel;
                mimFormat["FileSystem"] = request.FileSystem;
                mimFormat["Full"] = request.Full;
                mimFormat["Compress"] = request.Compress;
                // AllocationUnitSize is set only for a positive size. For example, null or 0
                // leaves it unset, so Format runs without it.
                if (request.ClusterSize.HasValue)
                {
                    if (request.ClusterSize.HasValue)
                    {
                        if (request.ClusterSize.Value > 0)
                        {
                            mimFormat["AllocationUnitSize"] = request.ClusterSize;
                        }

                    }
                }
                // With an unlimited timeout, InvokeMethod waits for Format to return.
                methodOptions = new InvokeMethodOptions(null, TimeSpan.MaxValue);                
                output = Volume.InvokeMethod("Format", mimFormat, methodOptions);
                // A ReturnValue of 0 is success. Any other value stops the call, with that code
                // placed in the message.
                if (output == null || (uint)output["ReturnValue"] != 0)
                {
                    exception = new PelnetiaException(String.Format("Failed to format volume. [Error Code: {0}]", (uint)output["ReturnValue"]));
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }
                // Reached only after a zero ReturnValue, and built from the same ManagementObject
                // that was bound above.
                response.Volume = StorageManagementHelper.GetVolume(Volume);              
                return response;
            }
            catch (Exception e)
            {
                // Every failure, including the one thrown above, is wrapped again here, so callers
                // always receive an PelnetiaException with the cause as its inner exception.
                exception = new PelnetiaException("Failed to format volume", e);
                PelnetiaLogger.LogError(exception);
                throw exception;
            }
            finally
            {
                // Runs on success and on failure, pairing with LogBeginFunction.
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}

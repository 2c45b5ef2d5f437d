/*
 * Does the same job as the Windows API strategy's SetPartitionAttribute, but through WMI. It works
 * in the scope that WmiHelper.ScopeStorageManagement gives for the request's host. It queries
 * MSFT_Partition for partition 2 of the requested disk and invokes SetAttributes with
 * NoDefaultDriveLetter set to true. Any failure, from the query, the match count or the method's
 * return value, comes back as a response with code 180 instead of an exception.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.Management;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;

    public partial class WmiDiskManagementStrategy
    {
        /// <summary>
        /// Keeps the data partition (partition 2, as the cmdlet strategy) out of automatic drive
        /// letter assignment through MSFT_Partition.SetAttributes. Failure is reported in Result.
        /// </summary>
        public SetPartitionAttributeResponse SetPartitionAttribute(SetPartitionAttributeRequest setPartitionAttributeRequest)
        {
            SetPartitionAttributeResponse response = new SetPartitionAttributeResponse();
            response.Result = new SDMessage();
            response.Result.SDError = (int)HostErrorCodes.Success;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The disk number is formatted straight into the WQL text, and the partition
                // number 2 is fixed.
                string query = string.Format("select * from MSFT_Partition where DiskNumber = {0} and PartitionNumber = 2", setPartitionAttributeRequest.diskNumber);
                using (ManagementObjectSearcher searcher = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(setPartitionAttributeRequest.host), query))
                using (ManagementObjectCollection partitions = searcher.Get())
                {
                    // Zero matches and more than one match both fail, so the loop below runs
                    // exactly once.
                    if (partitions.Count != 1)
                    {
                        throw new PelnetiaException(string.Format("Partition 2 of disk {0} is not found", setPartitionAttributeRequest.diskNumber));
                    }
                    foreach (ManagementObject partition in partitions)
                    {
                        ManagementBaseObject parameters = partition.GetMethodParameters("SetAttributes");
                        parameters["NoDefaultDriveLetter"] = true;
                        // A timeout of TimeSpan.MaxValue makes the call wait with no time limit.
                        ManagementBaseObject result = partition.InvokeMethod("SetAttributes", parameters, new InvokeMethodOptions(null, TimeSpan.MaxValue));
                        // A null result or any non-zero ReturnValue counts as failure; with a null
                        // result the message reports code 0.
                        if (result == null || (uint)result["ReturnValue"] != 0)
                        {
                            throw new PelnetiaException(string.Format("SetAttributes failed [Error Code: {0}]", result == null ? 0 : (uint)result["ReturnValue"]));
                        }
                    }
                }
                PelnetiaLogger.LogTrace("set partition succesfully.");
                return response;
            }
            catch (Exception e)
            {
                string message = String.Format(SDResources.FAILED_TO_SET_PARTITION_ATTRIBUTE, e.Message);
                PelnetiaLogger.LogError(message);

                PelnetiaException exception = new PelnetiaException(message, e);
                // Result is replaced by the message built from the exception, and then SDError is
                // set to FailedSetPartitionAttributes, 180.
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

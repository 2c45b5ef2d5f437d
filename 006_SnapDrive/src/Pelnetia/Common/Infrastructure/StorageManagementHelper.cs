/*
 * Reads WMI management objects describing disks, partitions and volumes on a host and maps them
 * into SMCoreContracts types. GetVolume, GetPartition and GetDisk copy properties one by one
 * through Convert. The lookups chain: GetVolumeGuidAndDiskByDiskSerialNumber calls
 * GetDiskByDiskSerialNumber, which calls GetDiskManagementObject and then GetDisk, and then
 * queries the partitions of that disk by its ObjectId. Each lookup writes begin and end log
 * entries through PelnetiaLogger in a finally block. The raw disk lookup reports failure by
 * returning null, whereas the outer volume lookup raises PelnetiaException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Holds only static members and keeps no state between calls; each lookup opens its own
    /// searcher for the given host.
    /// </summary>
    public class StorageManagementHelper
    {
        #region Serializers/Deseriaziers
        /// <summary>
        /// Maps one volume object to a HostVolume by reading each property by name; null property
        /// values become defaults through Convert (empty string, '\0' drive letter, 0 for numbers),
        /// while a null object is logged and yields null rather than an exception.
        /// </summary>
        public static HostVolume GetVolume(ManagementObject resource)
        {
            if (resource == null)
            {
                PelnetiaLogger.LogError("Error: Management object specified is null", null, null);
                return null;
            }

            // Reading a property name that the object's class does not define throws a
            // ManagementException, which propagates out of this method since nothing here catches
            // it.
            return new HostVolume()
            {
                ObjectId = Convert.ToString(resource["ObjectId"]),
                DriveLetter = Convert.ToChar(resource["DriveLetter"]),
                Path = Convert.ToString(resource["Path"]),
                HealthStatus = Convert.ToUInt16(resource["HealthStatus"]),
                FileSystem = Convert.ToString(resource["FileSystem"]),
                FileSystemLabel = Convert.ToString(resource["FileSystemLabel"]),
                Size = Convert.ToUInt64(resource["Size"]),
                SizeRemaining = Convert.ToUInt64(resource["SizeRemaining"]),
                DriveType = Convert.ToUInt32(resource["DriveType"])
            };
        }

        /// <summary>
        /// Builds a Partition field by field with the same null-to-default conversions as
        /// GetVolume; AccessPaths, the only collection-valued property, is copied into a new list.
        /// </summary>
        public static SMCoreContracts.Partition GetPartition(ManagementObject resource)
        {
            if (resource == null)
            {
                PelnetiaLogger.LogError("Error: Management object specified is null", null, null);
                return null;
            }
            SMCoreContracts.Partition ret = new SMCoreContracts.Partition();

            ret.DiskId = Convert.ToString(resource["DiskId"]);
            ret.DiskNumber = Convert.ToUInt32(resource["DiskNumber"]);
            ret.PartitionNumber = Convert.ToUInt32(resource["PartitionNumber"]);
            ret.DriveLetter = Convert.ToChar(resource["DriveLetter"]);

            // AccessPaths is assigned only when the property is non-null; if the value is not a
            // string array or has no entries the new list stays empty, and when the property is
            // null the field keeps whatever the Partition constructor set.
            if (resource["AccessPaths"] != null)
            {
                ret.AccessPaths = new List<string>();
                string[] access_paths = resource["AccessPaths"] as string[];
                if (access_paths != null && access_paths.Count() > 0)
                {
                    ret.AccessPaths.AddRange(access_paths);
                }
            }

            ret.OperationalStatus = Convert.ToUInt16(resource["OperationalStatus"]);
            ret.TransitionState = Convert.ToUInt16(resource["TransitionState"]);
            ret.Offset = Convert.ToUInt64(resource["Offset"]);
            ret.Size = Convert.ToUInt64(resource["Size"]);
            ret.MbrType = Convert.ToUInt16(resource["MbrType"]);
            ret.GptType = Convert.ToString(resource["GptType"]);
            ret.Guid = Convert.ToString(resource["Guid"]);
            ret.IsReadOnly = Convert.ToBoolean(resource["IsReadOnly"]);
            ret.IsOffline = Convert.ToBoolean(resource["IsOffline"]);
            ret.IsBoot = Convert.ToBoolean(resource["IsBoot"]);
            ret.IsActive = Convert.ToBoolean(resource["IsActive"]);
            ret.IsHidden = Convert.ToBoolean(resource["IsHidden"]);
            ret.IsShadowCopy = Convert.ToBoolean(resource["IsShadowCopy"]);
            ret.NoDefaultDriveLetter = Convert.ToBoolean(resource["NoDefaultDriveLetter"]);
            // __SERVER is the WMI system property naming the computer the object came from, so the
            // partition records which host reported it.
            ret.Server = Convert.ToString(resource["__SERVER"]);

            return ret;
        }

        /// <summary>
        /// Maps one disk object to a Disk with an object initializer; as in the other mappers, a
        /// null argument is logged and returns null, which GetDiskByDiskSerialNumber passes
        /// straight on to its caller.
        /// </summary>
        public static Disk GetDisk(ManagementObject resource)
        {
            if (resource == null)
            {
                PelnetiaLogger.LogError("Error: Management object specified is null", null, null);
                return null;
            }

            // OperationalStatus may arrive as an array; only its first element is kept, so {2, 5}
            // becomes 2 and an empty array gives null and then 0, while a scalar value is
            // converted directly.
            return new Disk()
            {
                ObjectId = Convert.ToString(resource["ObjectId"]),
                Path = Convert.ToString(resource["Path"]),
                Location = Convert.ToString(resource["Location"]),
                FriendlyName = Convert.ToString(resource["FriendlyName"]),
                UniqueId = Convert.ToString(resource["UniqueId"]),
                UniqueIdFormat = Convert.ToUInt16(resource["UniqueIdFormat"]),
                Number = Convert.ToUInt32(resource["Number"]),
                SerialNumber = Convert.ToString(resource["SerialNumber"]),
                FirmwareVersion = Convert.ToString(resource["FirmwareVersion"]),
                Manufacturer = Convert.ToString(resource["Manufacturer"]),
                Model = Convert.ToString(resource["Model"]),
                Size = Convert.ToUInt64(resource["Size"]),
                AllocatedSize = Convert.ToUInt64(resource["AllocatedSize"]),
                LogicalSectorSize = Convert.ToUInt32(resource["LogicalSectorSize"]),
                PhysicalSectorSize = Convert.ToUInt32(resource["PhysicalSectorSize"]),
                LargestFreeExtent = Convert.ToUInt64(resource["LargestFreeExtent"]),
                NumberOfPartitions = Convert.ToUInt32(resource["NumberOfPartitions"]),
                ProvisioningType = Convert.ToUInt16(resource["ProvisioningType"]),
                OperationalStatus = Convert.ToUInt16(resource["OperationalStatus"] is Array ? ((Array)resource["OperationalStatus"]).Cast<object>().FirstOrDefault() : resource["OperationalStatus"]),
                HealthStatus = Convert.ToUInt16(resource["HealthStatus"]),
                BusType = Convert.ToUInt16(resource["BusType"]),
                PartitionStyle = Convert.ToUInt16(resource["PartitionStyle"]),
                Signature = Convert.ToUInt32(resource["Signature"]),
                Guid = Convert.ToString(resource["Guid"]),
                IsOffline = Convert.ToBoolean(resource["IsOffline"]),
                OfflineReason = Convert.ToUInt16(resource["OfflineReason"]),
                IsReadOnly = Convert.ToBoolean(resource["IsReadOnly"]),
                IsSystem = Convert.ToBoolean(resource["IsSystem"]),
                IsClustered = Convert.ToBoolean(resource["IsClustered"]),
                IsBoot = Convert.ToBoolean(resource["IsBoot"]),
                BootFromDisk = Convert.ToBoolean(resource["BootFromDisk"]),
            };
        }

        #endregion

        #region samples

        /// <summary>
        /// Returns the disk's raw ManagementObject, or null when the search finds nothing, when
        /// several disks match but none carries exactly the requested serial number, or when any
        /// exception occurs.
        /// </summary>
        public static ManagementObject GetDiskManagementObject(string host, string diskSerialNumber)
        {

            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(String.Format("host='{0}', diskSerialNumber='{1}'", host, diskSerialNumber), null, null);
                string diskSmQuery = String.Format(WmiQueriesSm.disk_get_serialnumber, diskSerialNumber);

                using (ManagementObjectSearcher diskSmSearch = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host), diskSmQuery))
                {
                    // The PelnetiaException raised here is caught by this method's own catch
                    // block, so a missing searcher also ends in a logged error and a null return,
                    // not a thrown exception.
                    if (diskSmSearch == null)
                    {
                        PelnetiaException exception = new PelnetiaException(String.Format("Error: Failed to get disk information [{0}]", diskSerialNumber));
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }

                    using (ManagementObjectCollection diskSmSearchResults = diskSmSearch.Get())
                    {
                        // No match is only traced; control falls through to the null return after
                        // the using blocks.
                        if (diskSmSearchResults == null || diskSmSearchResults.Count <= 0)
                        {
                            PelnetiaLogger.LogTrace(String.Format("Failed to get disk information [{0}]", diskSerialNumber), null, null);
                        }
                        else
                        {

                            PelnetiaLogger.LogTrace(String.Format("disk '{0}'", diskSerialNumber), null, null);

                            int resultCount = diskSmSearchResults.Count;
                            ManagementObject[] diskResults = new ManagementObject[resultCount];
                            diskSmSearchResults.CopyTo(diskResults, 0);

                            // A single result is returned without comparing its serial number;
                            // with several results, each one's SerialNumber is compared with the
                            // requested value using case-sensitive string equality and the first
                            // exact match wins, so "ab12" does not match "AB12".
                            if (resultCount == 1)
                            {
                                PelnetiaLogger.LogTrace(String.Format("found disk '{0}'", diskSerialNumber), null, null);
                                return diskResults[0];
                            }
                            else
                            {
                                // Resolve duplicate serial numbers
                                foreach (ManagementObject diskResult in diskResults)
                                {
                                    String serialNumber = diskResult.Properties["SerialNumber"].Value as String;

                                    if (!String.IsNullOrEmpty(serialNumber) && serialNumber == diskSerialNumber)
                                    {
                                        PelnetiaLogger.LogTrace(String.Format("Duplicate serial #, filtered disk '{0}'", diskSerialNumber), null, null);
                                        return diskResult;
                                    }
                                }

                            }
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown for a null searcher, is formatted into
                // the FAILED_TO_GET_DISK_INFO resource text and logged, and the method returns
                // null instead of rethrowing.
                PelnetiaLogger.LogError(String.Format(SDResources.FAILED_TO_GET_DISK_INFO, ex), null, null);
                return null;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// disk is set to null when no disk is found, because GetDisk returns null for a null
        /// object. Every exception is wrapped in a PelnetiaException and rethrown.
        /// </summary>
        public static void GetDiskByDiskSerialNumber(string host, string diskSerialNumber, out Disk disk)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(String.Format("host: {0}, diskSerialNumber: {1}", host, diskSerialNumber), null, null);

                // Because GetDiskManagementObject catches its own exceptions, a failed query also
                // reaches this point as null, so the catch below sees only errors from logging or
                // from GetDisk's property reads.
                ManagementObject diskSmSearchResults = GetDiskManagementObject(host, diskSerialNumber);

                disk = GetDisk(diskSmSearchResults);
            }
            catch (Exception ex)
            {
                PelnetiaException exception = new PelnetiaException("Failed to get disk", ex);
                PelnetiaLogger.LogError(exception);
                throw exception;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Finds the disk with the given serial number and the volume GUID path of the last
        /// partition that the partition query returns for it; a missing disk or partition throws
        /// PelnetiaException, while a partition without a volume GUID path only leaves volumeGuid
        /// empty or null.
        /// </summary>
        public static void GetVolumeGuidAndDiskByDiskSerialNumber(string host, string diskSerialNumber, out string volumeGuid, out Disk disk)
        {
            // Both out values are set before any step can fail, so a caller that catches an
            // exception sees an empty GUID and a null disk unless the disk lookup has already
            // assigned one.
            volumeGuid = string.Empty;
            disk = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(String.Format("host: {0}, diskSerialNumber: {1}", host, diskSerialNumber), null, null);

                GetDiskByDiskSerialNumber(host, diskSerialNumber, out disk);

                // A null disk and a disk with an empty ObjectId are treated alike, because the
                // partition query below is built from that ObjectId.
                string objectId = disk != null ? disk.ObjectId : string.Empty;
                if (string.IsNullOrEmpty(objectId))
                {
                    PelnetiaException exception = new PelnetiaException("Error: Failed to get disk information");
                    PelnetiaLogger.LogError(exception);
                    throw exception;
                }

                string partitionQuery = WmiQueriesSm.partition_get_diskid_query(objectId);


                using (ManagementObjectSearcher diskPartSearch = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host), partitionQuery))
                {
                    if (diskPartSearch == null)
                    {
                        PelnetiaException exception = new PelnetiaException("Error: Failed to get disk id information");
                        PelnetiaLogger.LogError(exception);
                        throw exception;
                    }

                    using (ManagementObjectCollection diskPartSearchResults = diskPartSearch.Get())
                    {
                        // A disk with no partitions is an error here, unlike an empty disk search,
                        // which only yields a null disk.
                        if (diskPartSearchResults == null || diskPartSearchResults.Count <= 0)
                        {
                            PelnetiaException exception = new PelnetiaException("Error: Failed to get partition information from disk");
                            PelnetiaLogger.LogError(exception);
                            throw exception;
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(String.Format("diskPartSearchResults.Count = {0}", diskPartSearchResults.Count), null, null);

                            int resultCount = diskPartSearchResults.Count;
                            ManagementObject[] partitionResults = new ManagementObject[diskPartSearchResults.Count];
                            diskPartSearchResults.CopyTo(partitionResults, 0);
                            try
                            {


                                // Only the last partition in result order is examined: with three
                                // partitions, resultCount is 3 and partitionResults[2] is read,
                                // and the others are not checked for a volume GUID.
                                ManagementBaseObject partitionResult = partitionResults[resultCount - 1];
                                var accessPaths = partitionResult.Properties["AccessPaths"].Value as string[];

                                if (accessPaths != null && accessPaths.Count() > 0)
                                {
                                    // FirstOrDefault yields null when no access path passes
                                    // PathUtils.IsVolumeGuid, so volumeGuid can end as null rather
                                    // than string.Empty; the trace line prints it as empty either
                                    // way.
                                    volumeGuid = accessPaths.Select(accessPath => accessPath)
                                            .Where(accessPath => PathUtils.IsVolumeGuid(accessPath)).FirstOrDefault();
                                    PelnetiaLogger.LogTrace(String.Format("Volume Guid: {0}", string.IsNullOrEmpty(volumeGuid) ? string.Empty : volumeGuid), null, null);
                                }
                                else if (accessPaths == null)
                                {
                                    // A null or empty AccessPaths value is logged as an error but
                                    // not thrown, so the method still returns normally with
                                    // volumeGuid left as string.Empty.
                                    PelnetiaLogger.LogError("accessPaths is null", null, null);
                                }
                                else
                                {
                                    PelnetiaLogger.LogError(String.Format("accessPaths.Count() = {0}", accessPaths.Count()), null, null);
                                }

                                // Each ManagementObject produced by enumerating the collection is
                                // disposed through an empty using block; this step is reached only
                                // when reading the access paths did not throw.
                                foreach (ManagementObject r in diskPartSearchResults)
                                {
                                    using (r)
                                    { }
                                }
                            }
                            catch (PelnetiaException pelnetiaEx)
                            {
                                // A PelnetiaException is passed up as it is, so the generic
                                // handler below does not wrap it a second time.
                                throw pelnetiaEx;
                            }
                            catch (Exception pstEx)
                            {
                                // Any other error from reading the partition is converted by
                                // ProcessPstException with this message, logged once, and then
                                // passed through the outer PelnetiaException handler unchanged.
                                PelnetiaException exception = PelnetiaException.ProcessPstException(pstEx, "Failed to get volume uuid from partition");
                                PelnetiaLogger.LogError(exception);
                                throw exception;
                            }
                        }
                    }
                }
            }
            catch (PelnetiaException pelnetiaEx)
            {
                // PelnetiaExceptions raised above are already logged, so they are rethrown without
                // being logged again.
                throw pelnetiaEx;
            }
            catch (Exception ex)
            {
                // Non-Pelnetia errors raised outside the inner try, such as from creating the
                // searcher or running the partition query, are converted and logged here instead.
                PelnetiaException pelnetiaEx = PelnetiaException.ProcessPstException(ex, "Failed to get volume guid and disk information");
                PelnetiaLogger.LogError(pelnetiaEx);
                throw pelnetiaEx;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

        }
        #endregion
    }
}

/*
 * Holds two WMI-based services. FCPManagement lists the Fibre Channel HBA ports of a host by
 * querying MSFC_FibrePortHBAAttributes and copying each instance, with its embedded Attributes
 * object, into FCFibrePortHBAAttribute contracts. WmiDiskManagementStrategy initializes a disk by
 * invoking the Initialize method on a WMI disk object, rescanning the host between failed
 * attempts, and mounts a partition by invoking AddAccessPath. Retry limits come from ConfigManager
 * at construction, and both disk operations log failures and rethrow them.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using System;
    using System.Management;
    using System.Management.Automation;
    using System.Threading;
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;

    public class FCPManagement
    {
        #region IFCPManagement Members

        /// <summary>
        /// An empty or null HostName means the local machine. The result may be null, passed
        /// through from GetFcpHbaAttributes when no HBA instance is found or the query fails. Any
        /// exception is logged, recorded as an error event and wrapped in a new PelnetiaException,
        /// even one already of that type.
        /// </summary>
        public System.Collections.Generic.List<SMCoreContracts.FCPManagement.FCFibrePortHBAAttribute> SDGetFCPInitiator(SMCoreContracts.SDGetFCPInitiatorRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            if (request == null)
            {
                // Thrown before the try block, so it reaches the caller unwrapped and no event log
                // entry is written.
                throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
            }
            System.Collections.Generic.List<SMCoreContracts.FCPManagement.FCFibrePortHBAAttribute> adapters;

            string hostname = string.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;
            // An informational event is written for each request before the query, and a matching
            // error event is written if the query fails.
            PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Information,
                SnapDrive.Pelnetia.Common.Infrastructure.Constants.EventLogEvent.EVENT_CATEGORY_FCPMANAGEMENT,
                (long)SMCoreContracts.FCPManagement.GetFCPInitiatorManagementEvents.SDGetFCPInitiator, hostname);
            try
            {
                // The WMI scope string built for the host is what GetFcpHbaAttributes hands to
                // WmiHelper.GetSearcher.
                string scopeWmi = WmiHelper.ScopeWmi(hostname);                    
                adapters = GetFcpHbaAttributes(scopeWmi);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format(SDResources.FCP_EVENT_LOG_ERROR, request.ToString()), ex);
                PelnetiaLogger.LogEvent(System.Diagnostics.EventLogEntryType.Error,
                    SnapDrive.Pelnetia.Common.Infrastructure.Constants.EventLogEvent.EVENT_CATEGORY_FCPMANAGEMENT,
                    (long)SMCoreContracts.FCPManagement.GetFCPInitiatorManagementEvents.SDGetFCPInitiator, hostname);
                throw new SMCoreContracts.PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return adapters;
        }


        #endregion
        /// <summary>
        /// Returns null, not an empty list, when the searcher throws or finds no instances. An
        /// PelnetiaException is raised only for failures while reading the found objects.
        /// </summary>
        public System.Collections.Generic.List<SMCoreContracts.FCPManagement.FCFibrePortHBAAttribute> GetFcpHbaAttributes(string scopeWmi)
        {
            // The list is returned only after the copy loop finishes; the earlier null returns
            // leave it unused.
            var hBAPortAttributes = new System.Collections.Generic.List<SMCoreContracts.FCPManagement.FCFibrePortHBAAttribute>();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                string queryToExecute = null;
                queryToExecute = string.Format("SELECT * FROM MSFC_FibrePortHBAAttributes");
                PelnetiaLogger.LogTrace(string.Format("GetFcpHbaAttributes: query = '{0}'", queryToExecute));

                ManagementObjectSearcher manageObjectSearcher = null;
                ManagementObjectCollection manageObjectCollection = null;
                // Every failure in this block, including the PelnetiaException for a null
                // searcher, is caught by the inner catch and becomes a null result.
                try
                {
                    manageObjectSearcher = WmiHelper.GetSearcher(scopeWmi, queryToExecute);

                    if (manageObjectSearcher == null)
                    {
                        var message = SDResources.HYPERVVM_ERRORINGET_197 + scopeWmi + "', '" + queryToExecute + "')";
                        PelnetiaLogger.LogError(string.Format(message));
                        throw new SMCoreContracts.PelnetiaException(message);
                    }

                    manageObjectCollection = manageObjectSearcher.Get();
                    if (manageObjectCollection.Count == 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetFcpHbaAttributes: No FCP HBAs. manageObjectCollection.Count = '{0}'", manageObjectCollection.Count));
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogTrace(string.Format("GetFcpHbaAttributes: manageObjectSearcher exception '{0}'", ex.Message));
                    return null;
                }

                PelnetiaLogger.LogTrace(string.Format("GetFcpHbaAttributes: manageObjectCollection.Count ='{0}'", manageObjectCollection.Count));
                SMCoreContracts.FCPManagement.FCFibrePortHBAAttribute hbaPA;
                // Each object is disposed after copying; the as casts leave a field null when a
                // property is missing or of another type.
                foreach (ManagementObject manageObject in manageObjectCollection)
                {
                    using (manageObject)
                    {
                        hbaPA = new SMCoreContracts.FCPManagement.FCFibrePortHBAAttribute();
                        hbaPA.InstanceName = manageObject["InstanceName"] as string;
                        hbaPA.Active = manageObject["Active"] as bool?;

                        hbaPA.HBAStatus = manageObject["HBAStatus"] as uint?;
                        PelnetiaLogger.LogTrace(string.Format("GetFcpHbaAttributes: InstanceName = '{0}', Active = '{1}', HBAStatus = '{2}'", hbaPA.InstanceName, hbaPA.Active, hbaPA.HBAStatus));

                        // Port details live in the embedded Attributes object; if it is null, the
                        // indexer below throws and the outer catch wraps the error in
                        // PelnetiaException.
                        ManagementBaseObject attributes = manageObject["Attributes"] as ManagementBaseObject;
                        hbaPA.FCHBAPortAttributes = new SMCoreContracts.FCPManagement.FCHBAPortAttribute();
                        // The raw WWN byte arrays are converted to text by FcpUtils.GetWwn.
                        hbaPA.FCHBAPortAttributes.NodeWWN = FcpUtils.GetWwn(attributes["NodeWWN"] as byte[]);
                        hbaPA.FCHBAPortAttributes.PortState = attributes["PortState"] as uint?;
                        hbaPA.FCHBAPortAttributes.PortType = attributes["PortType"] as uint?;
                        hbaPA.FCHBAPortAttributes.PortWWN = FcpUtils.GetWwn(attributes["PortWWN"] as byte[]);

                        PelnetiaLogger.LogTrace(string.Format("GetFcpHbaAttributes: PortWWN = '{0}', NodeWWN = '{1}'", hbaPA.FCHBAPortAttributes.PortWWN, hbaPA.FCHBAPortAttributes.NodeWWN));

                        hBAPortAttributes.Add(hbaPA);
                    }
                }
                // Reached only when at least one instance was read, because the empty and failing
                // cases returned earlier.
                manageObjectCollection.Dispose();
                manageObjectSearcher.Dispose();
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("GetFcpHbaAttributes: exception caught", ex));
                throw new SMCoreContracts.PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return hBAPortAttributes;
        }
    }

    public partial class WmiDiskManagementStrategy : IDiskManagementStrategy
    {
        #region WmiErrorCode

        /// <summary>
        /// InitializeDisk treats DiskAlreadyInitialized as success.
        /// </summary>
        private enum WmiErrorCode
        {
            DiskAlreadyInitialized = 41001,
            DiskManagedByMicrosoftFailoverCluster = 41018
        }

        #endregion WmiErrorCode

        /// <summary>
        /// Upper bound on Initialize attempts, read once in the constructor.
        /// </summary>
        private long maxRetry;
        /// <summary>
        /// Milliseconds slept before each rescan and retry.
        /// </summary>
        private int retrySleepInterval;

        /// <summary>
        /// Values are read once per instance, and DiskManagementStrategyManager keeps a single
        /// shared instance.
        /// </summary>
        public WmiDiskManagementStrategy()
        {
            maxRetry = ConfigManager.GetConfigSettingMaxRetryDiskExist();
            retrySleepInterval = ConfigManager.GetConfigSettingDiskRetryInterval();

        }

        #region IDiskManagementStrategy members
        /// <summary>
        /// Failures are logged and rethrown to the caller.
        /// </summary>
        public void InitializeDisk(InitializeStorageDiskRequest initializeStorageDiskRequest)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                short retry = 1;
                do
                {
                    // The parameter object is fetched again on each attempt, and PartitionStyle is
                    // converted through PartitionHelper before the call.
                    ManagementBaseObject initializeInParameters = initializeStorageDiskRequest.disk.GetMethodParameters("Initialize");
                    initializeInParameters["PartitionStyle"] = PartitionHelper.GetPartitionStyle(initializeStorageDiskRequest.partitionStyle);
                    // TimeSpan.MaxValue leaves the Initialize call without a client-side timeout.
                    InvokeMethodOptions invokeInitializeOption = new InvokeMethodOptions(null, System.TimeSpan.MaxValue);
                    ManagementBaseObject initializeOutParams = initializeStorageDiskRequest.disk.InvokeMethod("Initialize", initializeInParameters, invokeInitializeOption);
                    if ((initializeOutParams != null) && (((uint)initializeOutParams["ReturnValue"]) == 0))
                    {
                        break;
                    }

                    //disk already initialized
                    //continue
                    uint retCode = (uint)initializeOutParams["ReturnValue"];
                    // DiskAlreadyInitialized ends the loop. Any other code leads to another
                    // attempt, and an error is raised once the retries are used up.
                    if (retCode == (uint)WmiErrorCode.DiskAlreadyInitialized)
                    {
                        break;
                    }
                    // The number of attempts equals maxRetry. With maxRetry 3, failures at retry 1
                    // and 2 rescan and retry, and a failure at retry 3 throws the return code as
                    // text, so the while condition never ends the loop after a failure. With
                    // maxRetry 0, the first failure throws.
                    if (retry >= maxRetry)
                    {
                        throw new PelnetiaException(retCode.ToString());
                    }

                    PelnetiaLogger.LogTrace(string.Format("Initialize failed with error '{0}', retry...", retCode));
                    Thread.Sleep(retrySleepInterval);
                    // A host rescan runs between attempts, and the same request.disk object is
                    // used for the next Initialize call.
                    DiskManager.Rescan(initializeStorageDiskRequest.host);
                } while (++retry <= maxRetry);
            }
            catch (Exception ex)
            {
                //DISPLAY FAIL MESSAGE
                string message = string.Format(SDResources.FAILED_TO_INITIALIZE_DISK, ex.Message);
                PelnetiaLogger.LogError(message);
                // Rethrows the original exception after logging the FAILED_TO_INITIALIZE_DISK
                // text.
                throw;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Adds the access path on the WMI partition. A non-zero return value is thrown, logged
        /// here and rethrown to the caller.
        /// </summary>
        public void MountDisk(MountStorageDiskRequest mountStorageDiskRequest)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                ManagementBaseObject mountInParams = mountStorageDiskRequest.partition.GetMethodParameters("AddAccessPath");
                mountInParams["AccessPath"] = mountStorageDiskRequest.mountPoint;
                InvokeMethodOptions invokeMountOption = null;
                // A null options object makes InvokeMethod use default invoke options.
                ManagementBaseObject mountOutParams = mountStorageDiskRequest.partition.InvokeMethod("AddAccessPath", mountInParams, invokeMountOption);

                // Any non-zero ReturnValue becomes a PelnetiaException whose message is just the
                // code, so a return of 5 gives the message 5.
                if ((mountOutParams == null) || (((uint)mountOutParams["ReturnValue"]) != 0))
                {
                    throw new PelnetiaException(((uint)mountOutParams["ReturnValue"]).ToString());
                }
            }
            catch (Exception ex)
            {
                //DISPLAY FAIL MESSAGE
                string message = string.Format(SDResources.FAILED_TO_MOUNT_DISK, ex.Message);
                PelnetiaLogger.LogError(message);
                // Rethrown unchanged after the FAILED_TO_MOUNT_DISK text is logged.
                throw;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion IDiskManagementStrategy members

    }
}

/*
 * Reads and changes iSCSI state on Windows hosts and lists iSCSI targets on ONTAP storage systems.
 * Host-side work goes through WMI: the initiator session classes are read, and target portals and
 * targets are created, connected, disconnected and removed. Storage-side work runs the
 * Get-NcIscsiNodeName and Get-NcIscsiConnection commands through a pooled storage connection and
 * merges the two results into targets with their portals. Each public entry point follows the same
 * pattern: it logs begin and end, validates the request, and wraps failures inside its try block
 * in PelnetiaException. Several lookups return null, not an empty result, when WMI reports nothing
 * or the query itself fails.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    using SMCoreContracts;
    using SmCoreContracts = SMCoreContracts;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.Resources;
    using SnapDrive.Pelnetia.Core.Storage;
    using SnapDrive.Pelnetia.Common.PowerShell;

    /// <summary>
    /// The class declares no fields, so an instance carries no state between calls. Each method
    /// builds its own WMI scope or takes its own pooled storage connection from its arguments.
    /// </summary>
    public class iSCSIManagement
    {
        /// <summary>
        /// Gets information about iSCSI initiator session(s).
        /// </summary>
        public List<SMCoreContracts.iSCSIManagement.iSCSIInitiatorSession> SDGetiSCSIInitiator(SMCoreContracts.SDGetiSCSIInitiatorRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            if (null == request)
            {
                // This check sits before the try block, so a null request surfaces as
                // ArgumentNullException. It is not wrapped in PelnetiaException.
                throw new ArgumentNullException(SDResources.REQUEST_CANNOT_BE_NULL);
            }

            // In the cluster path this list is replaced by the per-node merge. In the other paths
            // it is replaced by whatever GetIscsiInitiatorSessions returns, which can be null.
            var hostIscsiInitiatrSessions = new List<SMCoreContracts.iSCSIManagement.iSCSIInitiatorSession>();

            try
            {
                var ownerNodeList = new List<string>();
                var clusterActiveHost = string.Empty;
                var clusterHelper = new ClusterHelper();
                // An empty or missing HostName means the local machine. GetIscsiInitiatorSessions
                // repeats this defaulting for each request it receives.
                var hostName = string.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;
                // IsClusterSystem reports whether this machine belongs to a cluster. Through its
                // out parameters it also returns the active host's name and the list of owner
                // nodes.
                if (hostName != null && clusterHelper.IsClusterSystem(out clusterActiveHost, out ownerNodeList))
                {
                    // When the requested host is the cluster's active host, sessions are gathered
                    // from every owner node and concatenated. No de-duplication is done across
                    // nodes.
                    if (SnapDrive.HostUtilities.GeneralUtilities.IsHostTheSame(clusterActiveHost, hostName))
                    {
                        hostIscsiInitiatrSessions = new List<SMCoreContracts.iSCSIManagement.iSCSIInitiatorSession>();
                        foreach (var node in ownerNodeList)
                        {
                            // The request object is reused for each node, because
                            // GetIscsiInitiatorSessions reads the host name from it. After the
                            // loop, the caller's request holds the name of the last node visited.
                            request.HostName = node;
                            try
                            {
                                var nodeHostIscsiInitiatrSessions = GetIscsiInitiatorSessions(request);
                                // A null result means the node had no sessions or its WMI query
                                // failed. Such nodes add nothing, so the cluster path returns an
                                // empty list rather than null.
                                if (nodeHostIscsiInitiatrSessions != null)
                                {
                                    hostIscsiInitiatrSessions.AddRange(nodeHostIscsiInitiatrSessions);
                                }
                            }
                            catch (Exception exception)
                            {
                                // Access denied on a node is ignored.
                                if (exception.Message.CaseInsensitiveContains("access denied"))
                                {
                                    continue;
                                }

                                // Any failure other than access denied stops the node loop. The
                                // outer catch then wraps it in PelnetiaException.
                                throw exception;
                            }
                        }
                    }
                    else
                    {
                        // A cluster member that is not the active host is queried on its own, the
                        // same way as a standalone machine.
                        hostIscsiInitiatrSessions = GetIscsiInitiatorSessions(request);
                    }
                }
                else // non cluster configuration
                {
                    // Standalone host: the result may be null when WMI reports no sessions or the
                    // query fails.
                    hostIscsiInitiatrSessions = GetIscsiInitiatorSessions(request);
                }
            }
            catch (Exception exception)
            {
                PelnetiaLogger.LogError(string.Format("SDGetiSCSIInitiator: exception caught for request '{0}'", request.ToString()), exception);
                // Every failure inside the try reaches the caller as an PelnetiaException wrapping the
                // original exception.
                throw new PelnetiaException(exception);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return hostIscsiInitiatrSessions;
        }

        /// <summary>
        /// Gets information about iSCSI initiator session(s).
        /// </summary>
        public List<SMCoreContracts.iSCSIManagement.iSCSIInitiatorSession> GetIscsiInitiatorSessions(SMCoreContracts.SDGetiSCSIInitiatorRequest request)
        {
            // Queries MSiSCSIInitiator_SessionClass on the target host and maps each session, with
            // its connections and devices, into contract objects. The result is null when there
            // are no sessions or the query cannot run. Failures while reading the results are
            // wrapped in PelnetiaException.
            PelnetiaLogger.LogBeginFunction();

            var iscsiInitiatorSessions = new List<SMCoreContracts.iSCSIManagement.iSCSIInitiatorSession>();

            try
            {
                // A null request fails here on request.ToString(), inside the try, so it reaches
                // the caller as a wrapped PelnetiaException.
                PelnetiaLogger.LogTrace(string.Format("SDGetiSCSIInitiatorRequest: {0}", request.ToString()));

                // Validate input parameters
                var hostName = string.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;

                // Scope on remote computer
                var scopeWmi = WmiHelper.ScopeWmi(hostName);

                // Query for remote computer
                var queryWmi = string.Format("SELECT * FROM MSiSCSIInitiator_SessionClass");

                PelnetiaLogger.LogTrace(string.Format("GetIscsiInitiatorSessions: query = '{0}'", queryWmi));

                // The collection is assigned only if the searcher's Get succeeds. Every other path
                // returns null before the collection is used.
                var manageObjectCollection = default(ManagementObjectCollection);

                // Handle exception to be thrown if iSCSI service is down on the ONTAP side.
                try
                {
                    // Get ManagementObject collection.
                    var manageObjectSearcher = WmiHelper.GetSearcher(scopeWmi, queryWmi);
                    // A null searcher means no searcher could be built for this scope and query.
                    if (manageObjectSearcher == null)
                    {
                        var errorMessage = @SDResources.HYPERVVM_ERRORINGET_197 + scopeWmi + "', '" + queryWmi + "')";
                        PelnetiaLogger.LogError(string.Format(errorMessage));
                        throw new PelnetiaException(errorMessage);
                    }

                    manageObjectCollection = manageObjectSearcher.Get();

                    // An empty result yields null, not an empty list. SDGetiSCSIInitiator treats
                    // both the same only in its cluster path.
                    if (manageObjectCollection.Count == 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetIscsiInitiatorSessions: No iSCSI Initiator sessions. manageObjectCollection.Count = '{0}'", manageObjectCollection.Count));
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogTrace(string.Format("GetIscsiInitiatorSessions: manageObjectSearcher exception '{0}'", ex.Message));
                    // Any failure while building the searcher or running the query is traced and
                    // turned into null, not an exception. This includes the searcher-null
                    // PelnetiaException raised just above. Only failures while reading the results
                    // reach the outer catch.
                    return null;
                }

                PelnetiaLogger.LogTrace(string.Format("GetIscsiInitiatorSessions: manageObjectCollection.Count ='{0}'", manageObjectCollection.Count));
                PelnetiaLogger.LogTrace(string.Format("hostName: {0}", hostName));

                var ipAddress = GetHostIpAddress(hostName);

                // Read parameters of the  MSiSCSIInitiator_SessionClass CIM class
                foreach (var queryObj in manageObjectCollection)
                {
                    var iscsiInitiatorSession = new SMCoreContracts.iSCSIManagement.iSCSIInitiatorSession();
                    // The as casts give null for a missing property, or for a value of another
                    // type, instead of throwing.
                    iscsiInitiatorSession.InitiatorName = queryObj["InitiatorName"] as string;
                    iscsiInitiatorSession.SessionId = queryObj["SessionId"] as string;
                    iscsiInitiatorSession.TargetNodeAddress = queryObj["TargetName"] as string;
                    PelnetiaLogger.LogTrace(string.Format("GetIscsiInitiatorSessions: InitiatorName = '{0}', SessionId = '{1}', TargetNodeAddress = '{2}'", iscsiInitiatorSession.InitiatorName, iscsiInitiatorSession.SessionId, iscsiInitiatorSession.TargetNodeAddress));
                    // Get ConnectionInformation
                    var manageObjectConnections = queryObj["ConnectionInformation"] as ManagementBaseObject[];
                    // When a session has no ConnectionInformation array, ConnectionInformations is
                    // not assigned and keeps whatever the contract object starts with.
                    if (manageObjectConnections != null)
                    {
                        iscsiInitiatorSession.ConnectionInformations = new List<SMCoreContracts.iSCSIManagement.ConnectionInformation>();
                        foreach (var manageObjectConnection in manageObjectConnections)
                        {
                            var connectionInformation = new SMCoreContracts.iSCSIManagement.ConnectionInformation();
                            connectionInformation.ConnectionID = manageObjectConnection["ConnectionId"] as string;
                            connectionInformation.InitiatorAddress = manageObjectConnection["InitiatorAddress"] as string;
                            PelnetiaLogger.LogTrace(string.Format("connectionInformation.InitiatorAddress: {0}", string.IsNullOrEmpty(connectionInformation.InitiatorAddress) ? "<NULL>" : connectionInformation.InitiatorAddress));
                            if (string.Equals(connectionInformation.InitiatorAddress, "0.0.0.0"))
                            {
                                if (!string.IsNullOrEmpty(ipAddress))
                                {
                                    connectionInformation.InitiatorAddress = ipAddress;
                                    PelnetiaLogger.LogTrace(string.Format("connectionInformation.InitiatorAddress: {0}", string.IsNullOrEmpty(connectionInformation.InitiatorAddress) ? "<NULL>" : connectionInformation.InitiatorAddress));
                                }
                            }
                            // Ports come through as nullable ushort. A missing value, or one boxed
                            // as another numeric type, becomes null.
                            connectionInformation.InitiatorPort = manageObjectConnection["InitiatorPort"] as ushort?;
                            connectionInformation.TargetAddress = manageObjectConnection["TargetAddress"] as string;
                            connectionInformation.TargetPort = manageObjectConnection["TargetPort"] as ushort?;
                            iscsiInitiatorSession.ConnectionInformations.Add(connectionInformation);
                            // The <NULL> and 0 substitutions affect only the trace text. The
                            // stored connection fields keep their null values.
                            PelnetiaLogger.LogTrace(string.Format("connectionInformation: ConnectionID = '{0}', InitiatorAddress = '{1}', InitiatorPort = '{2}', TargetAddress = '{3}', TargetPort = '{4}'", string.IsNullOrEmpty(connectionInformation.ConnectionID) ? "<NULL>" : connectionInformation.ConnectionID,
                                                                                                                                                                                                        string.IsNullOrEmpty(connectionInformation.InitiatorAddress) ? "<NULL>" : connectionInformation.InitiatorAddress,
                                                                                                                                                                                                        connectionInformation.InitiatorPort != null ? connectionInformation.InitiatorPort : 0,
                                                                                                                                                                                                        string.IsNullOrEmpty(connectionInformation.TargetAddress) ? "<NULL>" : connectionInformation.TargetAddress,
                                                                                                                                                                                                        connectionInformation.TargetPort != null && connectionInformation.TargetPort != null ? connectionInformation.TargetPort : 0));
                        }
                    }

                    // Get Devices
                    var manageObjectDevices = queryObj["Devices"] as ManagementBaseObject[];
                    // Devices are handled like connections: a null array leaves Devices
                    // unassigned, and an empty array gives an empty list.
                    if (manageObjectDevices != null)
                    {
                        iscsiInitiatorSession.Devices = new List<SMCoreContracts.iSCSIManagement.Device>();
                        foreach (var manageObjectDevice in manageObjectDevices)
                        {
                            var device = new SMCoreContracts.iSCSIManagement.Device();
                            device.DeviceInterfaceGuid = manageObjectDevice["DeviceInterfaceGuid"] as string;
                            device.DeviceInterfaceName = manageObjectDevice["DeviceInterfaceName"] as string;
                            // DeviceNumber is read as a nullable uint, so a missing value or one
                            // of another type becomes null.
                            device.DeviceNumber = manageObjectDevice["DeviceNumber"] as uint?;
                            device.LegacyName = manageObjectDevice["LegacyName"] as string;
                            device.TargetNodeAddress = manageObjectDevice["TargetName"] as string;
                            iscsiInitiatorSession.Devices.Add(device);
                            PelnetiaLogger.LogTrace(string.Format("Device: DeviceInterfaceGuid = '{0}', DeviceInterfaceName = '{1}', DeviceNumber = '{2}', LegacyName = '{3}', TargetNodeAddress = '{4}'", string.IsNullOrEmpty(device.DeviceInterfaceGuid) ? "<NULL>" : device.DeviceInterfaceGuid,
                                                                                                                                                                                           string.IsNullOrEmpty(device.DeviceInterfaceName) ? "<NULL>" : device.DeviceInterfaceName,
                                                                                                                                                                                           device.DeviceNumber != null && device.DeviceNumber != null ? device.DeviceNumber : 0,
                                                                                                                                                                                           string.IsNullOrEmpty(device.LegacyName) ? "<NULL>" : device.LegacyName,
                                                                                                                                                                                           string.IsNullOrEmpty(device.TargetNodeAddress) ? "<NULL>" : device.TargetNodeAddress));
                        }
                    }
                    // A session is added even when it has no connections or devices.
                    iscsiInitiatorSessions.Add(iscsiInitiatorSession);
                }
            }
            catch (Exception ex)
            {
                // Log an exception and throw.
                PelnetiaLogger.LogError(string.Format("GetIscsiInitiatorSessions: exception caught", ex));
                // Only errors after a successful query land here. Examples are a failure while
                // enumerating the results or in DNS-independent mapping, since GetHostIpAddress
                // handles its own errors.
                throw new PelnetiaException(ex);
            }

            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return iscsiInitiatorSessions;
        }

        /// <summary>
        /// Gets information about iSCSI target(s).
        /// </summary>
        public List<SMCoreContracts.iSCSIManagement.iSCSITarget> SDGetiSCSITarget(SMCoreContracts.SDGetiSCSITargetRequest request)
        {
            PelnetiaLogger.LogBeginFunction();

            // This check sits outside the try, so a null request raises an unwrapped
            // ArgumentNullException.
            if (null == request)
            {
                throw new ArgumentNullException(SDResources.HYPERVVM_SDGETVIRTU_278);
            }

            var iscsiTargets = new List<SMCoreContracts.iSCSIManagement.iSCSITarget>();

            try
            {
                // GetIscsiNodeName and GetIscsiConnection each resolve the storage system and take
                // their own connection from the pool. The work therefore uses two separate
                // connections in sequence.
                iscsiTargets = GetIscsiNodeName(request);

                // The targets from the first step must exist before this call, because portals are
                // only attached to targets already in the list.
                GetIscsiConnection(ref iscsiTargets, request);
                
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("SDGetiSCSITarget: exception caught for request '{0}'", request.ToString()), ex);
                // Failures from either step, including their own PelnetiaException and
                // ArgumentNullException, are wrapped again here.
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return iscsiTargets;
        }

        /// <summary>
        /// Gets information about iSCSI node(s).
        /// </summary>
        public List<SMCoreContracts.iSCSIManagement.iSCSITarget> GetIscsiNodeName(SMCoreContracts.SDGetiSCSITargetRequest request)
        {
            PelnetiaLogger.LogBeginFunction();

            var iscsiTargets = new List<SMCoreContracts.iSCSIManagement.iSCSITarget>();

            // This check sits before the try, so a null name raises ArgumentNullException
            // directly. A null request fails here with NullReferenceException. When called from
            // SDGetiSCSITarget, either one is wrapped by that method's catch.
            if (null == request.StorageSystemName)
            {
                throw new ArgumentNullException(SDResources.HYPERVVM_SDGETVIRTU_278);
            }

            try
            {
                PelnetiaLogger.LogTrace("GetIscsiNodeName: Looking up StoragesystemId");

                // The storage system is looked up by the name in the request. A null or invalid id
                // means it is not known.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystemName);

                // The failure is treated the same whether the lookup returned null or an id
                // flagged as not valid.
                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    // The NullReferenceException is raised on purpose and is wrapped by the catch
                    // below into PelnetiaException.
                    throw new NullReferenceException(string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystemName));
                }

                PelnetiaLogger.LogTrace(string.Format("GetIscsiNodeName: Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("GetIscsiNodeName: Getting a connection from pool");

                // The pool is chosen from the request and the resource is keyed by the storage
                // system id. The using block disposes the handle when the block ends, including
                // when an exception is thrown.
                using (PelnetiaObjectHandle<StorageConnection> storageConnectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    // A null handle means no connection could be obtained for this storage system.
                    if (null == storageConnectionHandle)
                    {
                        throw new NullReferenceException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, storageSystemId.ToString()));
                    }

                    StorageConnection storageConnection = storageConnectionHandle.Instance;

                    // The command is run through the connection's PowerShell invoker with no
                    // parameters. Each PSObject returned is expected to carry a Name property.
                    var runCommand = new Command("Get-NcIscsiNodeName");
                    IEnumerable<PSObject> psObjectCollection = storageConnection.PSInvoker.RunCommand(runCommand, null);

                    // Null is treated as a failure. An empty collection is not, and simply gives
                    // an empty target list.
                    if (null == psObjectCollection)
                    {
                        throw new PelnetiaException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_220, storageSystemId.Name));
                    }

                    foreach (var queryObj in psObjectCollection)
                    {
                        var target = new SMCoreContracts.iSCSIManagement.iSCSITarget();
                        // Each target is tagged with the storage system identity.
                        // GetIscsiConnection later matches connections to targets through this
                        // value.
                        target.ControllerName = storageSystemId.Identity;
                        target.TargetNodeAddress = queryObj.Properties["Name"].Value as string;
                        PelnetiaLogger.LogTrace(string.Format("ControllerName = {0}, TargetNodeAddress = {1}", target.ControllerName, target.TargetNodeAddress));
                        // An empty portal list is created up front so that GetIscsiConnection can
                        // add to it.
                        target.iSCSITargetPortals = new List<SMCoreContracts.iSCSIManagement.iSCSITargetPortal>();
                        iscsiTargets.Add(target);
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("GetIscsiNodeName: exception caught"), ex);
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return iscsiTargets;
        }

        /// <summary>
        /// Gets information about iSCSI connection(s).
        /// </summary>
        public void GetIscsiConnection(ref List<SMCoreContracts.iSCSIManagement.iSCSITarget> targetList, SMCoreContracts.SDGetiSCSITargetRequest request)
        {
            // Lists the storage system's iSCSI connections and attaches one portal per distinct
            // local IP address to each matching target. The list passed in is changed in place;
            // the ref variable itself is never reassigned. It repeats the name, id and connection
            // checks of GetIscsiNodeName, with the same wrapping of failures.
            PelnetiaLogger.LogBeginFunction();

            // This check is outside the try, so a null name raises ArgumentNullException unwrapped
            // by this method.
            if (null == request.StorageSystemName)
            {
                throw new ArgumentNullException(SDResources.HYPERVVM_SDGETVIRTU_278);
            }

            try
            {
                PelnetiaLogger.LogTrace("GetIscsiConnection: Looking up StoragesystemId");

                var storageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystemName);

                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    throw new NullReferenceException(string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystemName));
                }

                PelnetiaLogger.LogTrace(string.Format("GetIscsiConnection: Storage system id: {0}", storageSystemId.Identity));

                PelnetiaLogger.LogTrace("GetIscsiConnection: Getting a connection from pool");

                using (PelnetiaObjectHandle<StorageConnection> storageConnectionHandle = PoolFactory.GetStorageConnectionPool(request).GetResource(storageSystemId))
                {
                    if (null == storageConnectionHandle)
                    {
                        throw new NullReferenceException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, storageSystemId.ToString()));
                    }

                    StorageConnection storageConnection = storageConnectionHandle.Instance;

                    // Each returned record describes one iSCSI connection. The fields used are
                    // Vserver, LocalIpAddress, LocalIpPort, TpgroupName and TpgroupTag.
                    var runCommand = new Command("Get-NcIscsiConnection");
                    IEnumerable<PSObject> psObjectCollection = storageConnection.PSInvoker.RunCommand(runCommand, null);

                    if (null == psObjectCollection)
                    {
                        throw new PelnetiaException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_220, storageSystemId.Name));
                    }

                    // A controller name may be fully qualified while the vserver of an incoming connection may be a short node name
                    foreach (var queryObj in psObjectCollection)
                    {
                        // Every connection record is tested against every target, so one record
                        // can add a portal to several targets. The work grows with connections
                        // times targets.
                        foreach (var target in targetList)
                        {
                            // A null Vserver makes the ToLower calls below throw. That error is
                            // wrapped in PelnetiaException by the catch.
                            var vserver = queryObj.Properties["Vserver"].Value as string;

                            PelnetiaLogger.LogTrace(string.Format("GetIscsiConnection: vserver = '{0}', target.ControllerName = '{1}'", vserver, target.ControllerName));
                            // The match is a case-insensitive substring test in either direction
                            // against the vserver or the storage identity. For example,
                            // ControllerName "SVM1.corp" and vserver "svm1" match because
                            // "svm1.corp" contains "svm1".
                            if (target.ControllerName.ToLower().Contains(vserver.ToLower()) ||
                                target.ControllerName.ToLower().Contains(storageSystemId.Identity.ToLower()) ||
                                vserver.ToLower().Contains(target.ControllerName.ToLower()) ||
                                storageSystemId.Identity.ToLower().Contains(target.ControllerName.ToLower()))
                            {
                                var localIpAddress = queryObj.Properties["LocalIpAddress"].Value as string;
                                if (target.iSCSITargetPortals != null)
                                {
                                    // The comparison is an ordinal, case-sensitive match. On a
                                    // duplicate, continue moves on to the next target, not the
                                    // next connection record.
                                    if (target.iSCSITargetPortals.Any(tp => string.Equals(tp.IpAddress, localIpAddress)))
                                    {
                                        continue;
                                    }
                                }

                                var targetPortal = new SMCoreContracts.iSCSIManagement.iSCSITargetPortal();
                                targetPortal.IpAddress = localIpAddress;
                                // The port and group tag are read as nullable int. A value boxed
                                // as another numeric type becomes null.
                                targetPortal.IpPort = queryObj.Properties["LocalIpPort"].Value as int?;
                                targetPortal.TpgroupName = queryObj.Properties["TpgroupName"].Value as string;
                                targetPortal.TpgroupTag = queryObj.Properties["TpgroupTag"].Value as int?;
                                // The portal records the connection's vserver, which can differ
                                // from the target's ControllerName that it matched by substring.
                                targetPortal.ControllerName = vserver;
                                target.iSCSITargetPortals.Add(targetPortal);
                                PelnetiaLogger.LogTrace(string.Format("GetIscsiConnection: iSCSITargetPortal.IpAddress='{0}', iSCSITargetPortal.IpPort='{1}', iSCSITargetPortal.TpgroupTag = '{2}'", targetPortal.IpAddress, targetPortal.IpPort, targetPortal.TpgroupTag));
                            }
                        }// targetList
                    }// psObjectCollection
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("GetIscsiConnection: exception caught"), ex);
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Gets information about iSCSI session.
        /// </summary>
        public SMCoreContracts.iSCSIManagement.iSCSISession GetIscsiSession(string scopeStorageManagement, string targetNodeAddress)
        {
            // Looks up the host's MSFT_iSCSISession for a target node address within the given
            // storage-management WMI scope. It returns null when none is found or the query cannot
            // run; read failures are wrapped in PelnetiaException.
            PelnetiaLogger.LogBeginFunction();

            // This object is created before the query, so when sessions exist it is filled from
            // them. It is returned only if the query yields at least one result.
            var iscsiSession = new SMCoreContracts.iSCSIManagement.iSCSISession();

            try
            {
                // Query for remote computer
                var queryWmi = default(string);
                // The address is trimmed and escaped before it is placed in the quoted WQL
                // literal. A null address fails on Trim inside the outer try and is wrapped.
                queryWmi = string.Format("SELECT * FROM MSFT_iSCSISession WHERE TargetNodeAddress = '{0}'", EscapeWqlString(targetNodeAddress.Trim()));

                PelnetiaLogger.LogTrace(string.Format("GetIscsiSession: query = '{0}'", queryWmi));

                var manageObjectCollection = default(ManagementObjectCollection);

                // Handle exception to be thrown if iSCSI service is down on the ONTAP side.
                try
                {
                    // Get ManagementObject collection.
                    var manageObjectSearcher = WmiHelper.GetSearcher(scopeStorageManagement, queryWmi);
                    // The same null-searcher failure as elsewhere. Here it is caught by the inner
                    // catch and turned into null.
                    if (manageObjectSearcher == null)
                    {
                        var errorMessage = @SDResources.HYPERVVM_ERRORINGET_197 + scopeStorageManagement + "', '" + queryWmi + "')";
                        PelnetiaLogger.LogError(string.Format(errorMessage));
                        throw new PelnetiaException(errorMessage);
                    }

                    manageObjectCollection = manageObjectSearcher.Get();

                    if (manageObjectCollection.Count == 0)
                    {
                        PelnetiaLogger.LogTrace(string.Format("GetIscsiSession: No iSCSI session. manageObjectCollection.Count = '{0}'", manageObjectCollection.Count));
                        // No session exists for this target node address on the host.
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogTrace(string.Format("GetIscsiSession: manageObjectSearcher exception '{0}'", ex.Message));
                    // Any failure to build or run the query gives null, the same as finding no
                    // session.
                    return null;
                }

                PelnetiaLogger.LogTrace(string.Format("GetIscsiSession: manageObjectCollection.Count ='{0}'", manageObjectCollection.Count));

                // Read parameters of the  MSFT_iSCSISession CIM class
                foreach (var queryObj in manageObjectCollection)
                {
                    // When several sessions match the address, each pass overwrites these fields,
                    // so the values come from the last session enumerated.
                    iscsiSession.SessionIdentifier = queryObj["SessionIdentifier"] as string;
                    iscsiSession.AuthenticationType = queryObj["AuthenticationType"] as string;
                    iscsiSession.InitiatorInstanceName = queryObj["InitiatorInstanceName"] as string;
                    iscsiSession.InitiatorNodeAddress = queryObj["InitiatorNodeAddress"] as string;
                    iscsiSession.InitiatorPortalAddress = queryObj["InitiatorPortalAddress"] as string;
                    // The flags are read as nullable bool, so a missing property stays null rather
                    // than false.
                    iscsiSession.IsConnected = queryObj["IsConnected"] as bool?;
                    iscsiSession.IsDataDigest = queryObj["IsDataDigest"] as bool?;
                    iscsiSession.IsDiscovered = queryObj["IsDiscovered"] as bool?;
                    iscsiSession.IsHeaderDigest = queryObj["IsHeaderDigest"] as bool?;
                    iscsiSession.IsPersistent = queryObj["IsPersistent"] as bool?;
                    // NumberOfConnections is read as nullable uint. A value of another type
                    // becomes null.
                    iscsiSession.NumberOfConnections = queryObj["NumberOfConnections"] as uint?;
                    iscsiSession.TargetNodeAddress = queryObj["TargetNodeAddress"] as string;
                    iscsiSession.TargetSideIdentifier = queryObj["TargetSideIdentifier"] as string;
                }
            }
            catch (Exception ex)
            {
                // Log an exception and throw.
                PelnetiaLogger.LogError(string.Format("GetIscsiSession: exception caught", ex));
                throw new PelnetiaException(ex);
            }

            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return iscsiSession;
        }

        /// <summary>
        /// Connects an iSCSI target. 
        /// https://msdn.microsoft.com/en-us/library/hh830651.aspx
        /// </summary>
        public SMCoreContracts.iSCSIManagement.iSCSISession SDConnectiSCSITarget(SMCoreContracts.SDConnectiSCSITargetRequest request)
        {
            // Makes sure the target portal is registered on the host and then connects the target
            // through it. After that it reads the resulting session back with GetIscsiSession. The
            // returned session can be null if none is visible after connecting.
            PelnetiaLogger.LogBeginFunction();

            // The request, its portal address and its node address are all required. Because this
            // check is outside the try, failing it raises an unwrapped ArgumentNullException.
            if (null == request || string.IsNullOrEmpty(request.TargetPortalAddress) || string.IsNullOrEmpty(request.NodeAddress))
            {
                throw new ArgumentNullException(SDResources.HYPERVVM_SDGETVIRTU_278);
            }
            // This stays null unless GetIscsiSession returns a session.
            var iscsiSession = default(SMCoreContracts.iSCSIManagement.iSCSISession);
            try
            {
                var hostName = string.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;
                // The scope string is shared by the portal check, the target object and the
                // session lookup below.
                var scopeStorageManagement = WmiHelper.ScopeStorageManagement(hostName);

                var targetPortalAddressFound = default(string);
                // The portal is created only when no existing portal has this address. The
                // comparison ignores case, so "Portal-A" counts as present when "portal-a" exists.
                if (!IsIscsiTargetPortalPresent(request.TargetPortalAddress, out targetPortalAddressFound, scopeStorageManagement))
                {
                    // ManagementClass needs a ManagementScope object, so one is built here from
                    // the same storage-management scope path.
                    var managementScope = WmiHelper.GetManagementScope(WmiHelper.ScopeStorageManagement(hostName));
                    var path = new ManagementPath("MSFT_iSCSITargetPortal");
                    // No context, an unlimited timeout, and amended qualifiers enabled are used
                    // when binding the MSFT_iSCSITargetPortal class.
                    var getOptions = new ObjectGetOptions(null, TimeSpan.MaxValue, true);
                    var iscsiTargetPortalClass = new ManagementClass(managementScope, path, getOptions);
                    // New is called on the class, not on an instance, to register the portal on
                    // the initiator.
                    var methodParameters = iscsiTargetPortalClass.GetMethodParameters("New");
                    methodParameters["TargetPortalAddress"] = request.TargetPortalAddress;
                    methodParameters["TargetPortalPortNumber"] = request.TargetPortalPortNumber;
                    // The initiator portal address is passed only when the request sets one.
                    // Otherwise the parameter is left unset.
                    if (!string.IsNullOrEmpty(request.InitiatorPortalAddress))
                    {
                        methodParameters["InitiatorPortalAddress"] = request.InitiatorPortalAddress;
                    }

        
                    PelnetiaLogger.LogTrace(string.Format("Invoke 'New' with inParams '{0},{1}'", methodParameters["TargetPortalAddress"], methodParameters["TargetPortalPortNumber"]));
                    // The ReturnValue is only logged. A non-zero value does not raise here, and
                    // the code goes on to Connect.
                    var outParams = iscsiTargetPortalClass.InvokeMethod("New", methodParameters, null);
                    if (outParams != null)
                    {
                        PelnetiaLogger.LogTrace(string.Format("ReturnValue:{0}", outParams["ReturnValue"]));
                    }
                }
                // The target is addressed by a WMI object path keyed on NodeAddress. The value is
                // escaped because it sits inside single quotes.
                var queryWmi = string.Format(@"MSFT_iSCSITarget.NodeAddress='{0}'", EscapeWqlString(request.NodeAddress));
                var iscsiTargetClass = new ManagementObject(scopeStorageManagement, queryWmi, null);
                var methodParametersTargetClass = iscsiTargetClass.GetMethodParameters("Connect");
                methodParametersTargetClass["NodeAddress"] = request.NodeAddress;
                methodParametersTargetClass["TargetPortalAddress"] = request.TargetPortalAddress;
                methodParametersTargetClass["TargetPortalPortNumber"] = request.TargetPortalPortNumber;
                // Multipath is always requested, whatever the request contains.
                methodParametersTargetClass["IsMultipathEnabled"] = true;
                if (!string.IsNullOrEmpty(request.InitiatorPortalAddress))
                {
                    methodParametersTargetClass["InitiatorPortalAddress"] = request.InitiatorPortalAddress;
                    PelnetiaLogger.LogTrace(string.Format("InitiatorPortalAddress = '{0}'", methodParametersTargetClass["InitiatorPortalAddress"]));
                }
    
                PelnetiaLogger.LogTrace(string.Format("SDConnectiSCSITarget: Invoke 'Connect' with inParams '{0},{1},{2}'", methodParametersTargetClass["NodeAddress"], methodParametersTargetClass["TargetPortalAddress"], methodParametersTargetClass["TargetPortalPortNumber"]));
                // As with New, the Connect ReturnValue is only traced. Success is judged later by
                // whether a session can be read back.
                var connectOutParams = iscsiTargetClass.InvokeMethod("Connect", methodParametersTargetClass, null);
                if (connectOutParams != null)
                {
                    PelnetiaLogger.LogTrace(string.Format("SDConnectiSCSITarget: ReturnValue:{0}", connectOutParams["ReturnValue"]));
                }

                // The session is looked up by node address in the same scope. The result is null
                // when the host shows no session for the target.
                iscsiSession = GetIscsiSession(scopeStorageManagement, request.NodeAddress);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("SDConnectiSCSITarget: exception caught for request '{0}'", request.ToString()), ex);
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return iscsiSession;
        }

        /// <summary>
        /// Disconnects an iSCSI target. 
        /// https://msdn.microsoft.com/en-us/library/hh830616.aspx
        /// </summary>
        public void SDDisconnectiSCSITarget(SMCoreContracts.SDDisconnectiSCSITargetRequest request)
        {
            // Disconnects one session of a target, identified by its session identifier. It then
            // finds the portal the target is associated with and removes that portal if it is
            // still registered. Every failure inside the try, including a missing target-to-portal
            // map, is wrapped in PelnetiaException.
            PelnetiaLogger.LogBeginFunction();

            if (null == request)
            {
                throw new ArgumentNullException(SDResources.HYPERVVM_SDGETVIRTU_278);
            }

            try
            {
                var hostName = string.IsNullOrEmpty(request.HostName) ? Environment.MachineName : request.HostName;
                var scopeStorageManagement = WmiHelper.ScopeStorageManagement(hostName);

                // The target is bound by the same NodeAddress object path used in
                // SDConnectiSCSITarget.
                var queryWmi = string.Format(@"MSFT_iSCSITarget.NodeAddress='{0}'", EscapeWqlString(request.TargetNodeAddress));
                var iscsiTargetClass = new ManagementObject(scopeStorageManagement, queryWmi, null);

                var methodParametersTargetClass = iscsiTargetClass.GetMethodParameters("Disconnect");
                // Only the given session is disconnected. Other sessions to the same target are
                // not touched by this call.
                methodParametersTargetClass["SessionIdentifier"] =  request.SessionIdentifier;
    
                PelnetiaLogger.LogTrace(string.Format("SDDisconnectiSCSITarget: Invoke 'Disconnect' with inParams '{0}'", methodParametersTargetClass["SessionIdentifier"]));
                var outParams = iscsiTargetClass.InvokeMethod("Disconnect", methodParametersTargetClass, null);
                PelnetiaLogger.LogTrace(string.Format("SDDisconnectiSCSITarget: ReturnValue:{0}", outParams["ReturnValue"]));

                // The portal is found through the MSFT_iSCSITargetToiSCSITargetPortal association
                // after the disconnect. That lookup throws when the association class returns no
                // rows at all.
                var iscsiTargetPortal = GetIscsiTargetPortalFromTarget(request.TargetNodeAddress, scopeStorageManagement);
                var targetPortalAddressFound = default(string);
                // When no association matched, the portal address is null and matches no named
                // portal, so nothing is removed.
                if (IsIscsiTargetPortalPresent(iscsiTargetPortal, out targetPortalAddressFound, scopeStorageManagement))
                {
                    // The portal is bound by a WMI object path keyed on its address, escaped for
                    // the quoted literal.
                    var queryWmiTargetPortal = string.Format(@"MSFT_iSCSITargetPortal.TargetPortalAddress='{0}'", EscapeWqlString(iscsiTargetPortal));
                    var iscsiTargetPortalClass = new ManagementObject(scopeStorageManagement, queryWmiTargetPortal, null);

                    var methodParametersTargetPortalClass = iscsiTargetPortalClass.GetMethodParameters("Remove");
                    methodParametersTargetPortalClass["TargetPortalAddress"] = iscsiTargetPortal;
                    PelnetiaLogger.LogTrace(string.Format("Invoke 'Remove' with inParams '{0}'", methodParametersTargetPortalClass["TargetPortalAddress"]));
                    // Remove's ReturnValue is only traced. A non-zero value does not raise.
                    var outParamsTargetPortalClass = iscsiTargetPortalClass.InvokeMethod("Remove", methodParametersTargetPortalClass, null);
                    if (outParamsTargetPortalClass != null)
                    {
                        PelnetiaLogger.LogTrace(string.Format("ReturnValue:{0}", outParamsTargetPortalClass["ReturnValue"]));
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(string.Format("SDDisconnectiSCSITarget: exception caught for request '{0}'", request.ToString()), ex);
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Determines if the given iSCSI target portal exists on iSCSI initiator node or not?
        /// </summary>
        public bool IsIscsiTargetPortalPresent(string targetPortalAddress, out string targetPortalAddressFound, string scopeStorageManagement)
        {
            // Default return value is false.
            var iscsiTargetPortalPresent = false;
            // The out value is set up front so that every return has one. After the loop it holds
            // the matching address when the result is true, the last address seen when false, and
            // null when there are no portals.
            targetPortalAddressFound = null;

            // Query for remote computer
            var queryWmi = @"SELECT * FROM MSFT_iSCSITargetPortal";

            PelnetiaLogger.LogTrace(string.Format("query = '{0}'", queryWmi));

            var manageObjectCollection = default(ManagementObjectCollection);
            // Get ManagementObject collection.
            var manageObjectSearcher = WmiHelper.GetSearcher(scopeStorageManagement, queryWmi);
            // This method has no try, so this PelnetiaException and any WMI error go straight to
            // the caller. The callers' catches wrap them again.
            if (manageObjectSearcher == null)
            {
                var errorMessage = @SDResources.HYPERVVM_ERRORINGET_197 + scopeStorageManagement + "', '" + queryWmi + "')";
                PelnetiaLogger.LogError(errorMessage);
                throw new PelnetiaException(errorMessage);
            }

            manageObjectCollection = manageObjectSearcher.Get();

            // No registered portals means the address cannot be present.
            if (manageObjectCollection.Count == 0)
            {
                var traceValue = string.Format("No iSCSI Target portals. manageObjectCollection.Count = '{0}'", manageObjectCollection.Count);
                PelnetiaLogger.LogTrace(traceValue);
                return false;
            }

            PelnetiaLogger.LogTrace(string.Format("manageObjectCollection.Count ='{0}'", manageObjectCollection.Count));

            // Read parameters of the  MSFT_iSCSITargetPortal CIM class
            foreach (var queryObj in manageObjectCollection)
            {
                targetPortalAddressFound = queryObj["TargetPortalAddress"] as string;
                PelnetiaLogger.LogTrace(string.Format("targetPortalAddressFound = '{0}'", targetPortalAddressFound));
                // The third argument makes the comparison ignore case. The loop stops at the first
                // match.
                if (string.Compare(targetPortalAddressFound, targetPortalAddress, true) == 0)
                {
                    iscsiTargetPortalPresent = true;
                    break;
                }
            }

            return iscsiTargetPortalPresent;
        }

        /// <summary>
        /// Gets an iSCSI target portal given an iSCSI target address from a map. 
        /// </summary>
        public string GetIscsiTargetPortalFromTarget(string targetNodeAddress, string scopeStorageManagement)
        {
            // Query for remote computer
            var queryWmi = @"SELECT * FROM MSFT_iSCSITargetToiSCSITargetPortal";

            // Scans every MSFT_iSCSITargetToiSCSITargetPortal association for the given target
            // node address. It returns the portal address taken from the matching row, or null
            // when no row matches.
            PelnetiaLogger.LogTrace(string.Format("query = '{0}'", queryWmi));

            var manageObjectSearcher = WmiHelper.GetSearcher(scopeStorageManagement, queryWmi);
            if (manageObjectSearcher == null)
            {
                var errorMessage = @SDResources.HYPERVVM_ERRORINGET_197 + scopeStorageManagement + "', '" + queryWmi + "')";
                PelnetiaLogger.LogError(string.Format(errorMessage));
                throw new PelnetiaException(errorMessage);
            }

            var manageObjectCollection = manageObjectSearcher.Get();

            // Unlike the other lookups here, an empty association set throws instead of returning
            // null.
            if (manageObjectCollection.Count == 0)
            {
                var errorMessage = string.Format("No iSCSI Target To Portal map. manageObjectCollection.Count = '{0}'", manageObjectCollection.Count);
                PelnetiaLogger.LogError(string.Format(errorMessage));
                throw new PelnetiaException(errorMessage);
            }

            PelnetiaLogger.LogTrace(string.Format("manageObjectCollection.Count ='{0}'", manageObjectCollection.Count));

            var iscsiTargetPortalAddress = default(string);
            var iscsiTargetAddress = default(string);
            var iscsiTargetPortalFoundAddress = default(string);

            // Read parameters of the  iSCSITargetToiSCSITargetPortal CIM class
            foreach (var queryObj in manageObjectCollection)
            {
                // Both properties are WMI reference paths. For example,
                // MSFT_iSCSITarget.NodeAddress="abc" splits on '=' into two parts, and removing
                // the quotes from the second part leaves abc.
                iscsiTargetPortalAddress = queryObj["iSCSITargetPortal"] as string;
                iscsiTargetAddress = queryObj["iSCSITarget"] as string;
                var result = iscsiTargetAddress.Split('=');
                var iscsiTargetFoundAddress = result[1];
                iscsiTargetFoundAddress = iscsiTargetFoundAddress.Replace("\"", "");
                PelnetiaLogger.LogTrace(string.Format("iscsiTargetFoundAddress = '{0}'", iscsiTargetFoundAddress));
                // The node address comparison ignores case. The first matching row ends the scan.
                if (string.Compare(iscsiTargetFoundAddress, targetNodeAddress, true) == 0)
                {
                    // The portal reference is reduced the same way to the bare address. For
                    // example, MSFT_iSCSITargetPortal.TargetPortalAddress="p1" gives p1.
                    var resultIscsiTargetPortalAddress = iscsiTargetPortalAddress.Split('=');
                    iscsiTargetPortalFoundAddress = resultIscsiTargetPortalAddress[1];
                    iscsiTargetPortalFoundAddress = iscsiTargetPortalFoundAddress.Replace("\"", "");
                    PelnetiaLogger.LogTrace(string.Format("iscsiTargetPortalFoundAddress = '{0}'", iscsiTargetPortalFoundAddress));
                    break;
                }
            }

            return iscsiTargetPortalFoundAddress;
        }

        /// <summary>
        /// Resolves a host name through DNS and returns its first IPv4 address as text. It returns
        /// null when there is none or resolution fails, and it never throws to the caller.
        /// </summary>
        public string GetHostIpAddress(string hostName)
        {
            string ipAddress = null;
            try
            {
                // An empty name or "localhost" in any case is replaced by the machine name before
                // resolution.
                if (string.IsNullOrEmpty(hostName) || string.Compare(hostName, "localhost", true) == 0)
                {
                    hostName = Environment.MachineName;
                }

                // Dns.GetHostAddresses may return IPv6 and IPv4 addresses together. Their order
                // decides which IPv4 address is chosen.
                var hostEntry = System.Net.Dns.GetHostAddresses(hostName);
                if (hostEntry != null)
                {
                    PelnetiaLogger.LogTrace(string.Format("Dns.GetHostAddresses({0}).Length = {1}", hostName, hostEntry.Length));
                    foreach (var ipAddr in hostEntry)
                    {
                        PelnetiaLogger.LogTrace(string.Format("ipAddress = '{0}'", ipAddr.ToString()));
                    }

                    // We need the ipAddress that is IPv4. If not we cannot do a translation of the internally mapped address (0.0.0.0) to an actual it can comunicate with.
                    foreach (var ipAddr in hostEntry)
                    {
                        // InterNetwork is the IPv4 address family. The first one in DNS order is
                        // taken, so a host with only IPv6 addresses gives null.
                        if (ipAddr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            ipAddress = ipAddr.ToString();
                            PelnetiaLogger.LogTrace(string.Format("hostIpAddress = '{0}'", ipAddress));
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Resolution errors are only traced, and ipAddress stays null.
                PelnetiaLogger.LogTrace(string.Format("caught exception '{0}'", ex.Message));
            }

            return ipAddress;
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted WQL string or an object-path key:
        /// backslashes are doubled first, then each quote gets a backslash. Done in the other
        /// order, the backslash added before a quote would be doubled too. For example, a'b\c
        /// becomes a\'b\\c. Null gives null.
        /// </summary>
        private static string EscapeWqlString(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}

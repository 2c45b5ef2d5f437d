/*
 * Collects a host's initiators as Initiator objects through one of two routes, chosen per host by
 * WmiHelper.IsWS2008R2. Where that returns true, the first iSCSI session from iSCSIManagement and
 * the first FC port from FCPManagement each become one entry, and the two are joined with iSCSI
 * first. Otherwise every object from the storage-management WMI initiator query is converted by
 * HostInitiatorManagementHelper, and Fibre Channel addresses are passed through FcpUtils.GetWwn.
 * Failures are logged and raised as PelnetiaException, and each querying method pairs
 * LogBeginFunction with LogEndFunction in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Management.Automation;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.WindowsStorageManagement;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Host
{
    public class HostInitiatorManager : InitiatorManagement
    {
        /// <summary>
        /// The finally block writes the end-of-function log entry whichever branch returns or
        /// throws.
        /// </summary>
        public List<Initiator> GetHostInitiators(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (WmiHelper.IsWS2008R2(host))
                {
                   return GetInitiatorsBySession(host);
                }
                else
                {
                    return GetHostInitiatorSMAPI(host);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// A null result from either helper is treated as empty, so the returned list is never
        /// null. With one iSCSI session and two FC ports, the result holds two entries: the iSCSI
        /// one, then the first FC port only.
        /// </summary>
        private List<Initiator> GetInitiatorsBySession(string host)
        {
            List<Initiator> initiators = GetInitiatorsISCSISession(host);
            if (initiators == null)
            {
                initiators = new List<Initiator>();
            }
            List<Initiator> fcInitiator = GetInitiatorsFCPSession(host);
            if (fcInitiator != null)
            {
                initiators.AddRange(fcInitiator);
            }
            return initiators;
        }

        /// <summary>
        /// Only the first port returned by SDGetFCPInitiator is used, which gives at most one entry
        /// whose NodeAddress and PortAddress come from that port's node and port WWNs, with
        /// ObjectId and ConnectionType left unset. A null or empty result is traced and yields an
        /// empty list, while any exception is wrapped, logged and rethrown.
        /// </summary>
        private List<Initiator> GetInitiatorsFCPSession(string host)
        {
            List<Initiator> initiators = new List<Initiator>();
            try
            {
                PelnetiaLogger.LogBeginFunction();
                FCPManagement fCPManagement = new FCPManagement();

                SDGetFCPInitiatorRequest request = new SDGetFCPInitiatorRequest(host);
                List<SMCoreContracts.FCPManagement.FCFibrePortHBAAttribute> fcFinitiators = fCPManagement.SDGetFCPInitiator(request);
                if ((fcFinitiators == null) || fcFinitiators.Count() < 1)
                {
                    var msg = String.Format("No FCP initiators found in host {0}", host);
                    PelnetiaLogger.LogTrace(msg);
                }
                else
                {
                    Initiator initiator = new Initiator();
                    initiator.NodeAddress = fcFinitiators.First().FCHBAPortAttributes.NodeWWN;
                    initiator.PortAddress = fcFinitiators.First().FCHBAPortAttributes.PortWWN;
                    initiators.Add(initiator);
                }
            }
            catch (Exception ex)
            {
                var pelnetiaException = new PelnetiaException("Failed to retrieve host initiator information from FCPSession", ex);
                PelnetiaLogger.LogError(pelnetiaException);
                throw pelnetiaException;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return initiators;
        }

        /// <summary>
        /// Builds at most one entry from the first iSCSI session. The initiator name becomes
        /// NodeAddress and the session id becomes ObjectId, and PortAddress is filled from the
        /// first connection's InitiatorPort only when connection information exists.
        /// </summary>
        private List<Initiator> GetInitiatorsISCSISession(string host)
        {
            List<Initiator> initiators = new List<Initiator>();
            try
            {
                PelnetiaLogger.LogBeginFunction();

                iSCSIManagement iSCSIManagement = new iSCSIManagement();

                SDGetiSCSIInitiatorRequest request = new SDGetiSCSIInitiatorRequest(host);
                List<SMCoreContracts.iSCSIManagement.iSCSIInitiatorSession> iscsiInitiators = iSCSIManagement.SDGetiSCSIInitiator(request);

                if ((iscsiInitiators != null) && iscsiInitiators.Count() > 0)
                {
                    var iscsiInitiator = iscsiInitiators.First();
                    Initiator initiator = new Initiator();
                    initiator.NodeAddress = iscsiInitiator.InitiatorName;
                    if (iscsiInitiator.ConnectionInformations != null && iscsiInitiator.ConnectionInformations.Count() > 0)
                    {
                        initiator.PortAddress = iscsiInitiator.ConnectionInformations.First().InitiatorPort.ToString();
                    }
                    initiator.ObjectId = iscsiInitiator.SessionId;
                    initiators.Add(initiator);
                }
                else
                {
                    var msg = String.Format("No initiators found from iSCSISession on host {0}", host);
                    PelnetiaLogger.LogTrace(msg);
                }
            }
            catch (Exception ex)
            {
                var pelnetiaException = new PelnetiaException("Failed to retrieve host initiator information from iSCSISession", ex);
                PelnetiaLogger.LogError(pelnetiaException);
                throw pelnetiaException;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return initiators;
        }

        /// <summary>
        /// Unlike the session route, a missing searcher or an empty query result counts as an error
        /// here and throws instead of returning an empty list.
        /// </summary>
        private List<Initiator> GetHostInitiatorSMAPI(string host)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                var initiators = new List<Initiator>();
                using (ManagementObjectSearcher searcher = WmiHelper.GetSearcher(WmiHelper.ScopeStorageManagement(host), WmiQueriesSm.initiators_get))
                {
                    if (searcher == null)
                    {
                        var ex = new PelnetiaException("Error: Failed to get initiator information");
                        PelnetiaLogger.LogError(ex);
                        throw ex;
                    }

                    using (ManagementObjectCollection moc = searcher.Get())
                    {
                        if (moc == null || moc.Count <= 0)
                        {
                            var exc = new PelnetiaException("Error: Failed to get initiator information");
                            PelnetiaLogger.LogError(exc);
                            throw exc;
                        }

                        foreach (ManagementObject initiator in moc)
                        {
                            // The using block disposes each ManagementObject once its fields have
                            // been copied into the entry.
                            using (initiator)
                            {
                                var entry = HostInitiatorManagementHelper.GetHostInitiator(initiator);
                                if (entry == null)
                                {
                                    continue;
                                }

                                PelnetiaLogger.LogTrace(String.Format("ConnectionType: {0}", entry.ConnectionType));

                                // ConnectionType values follow the private enum below. Only Fibre
                                // Channel entries, value 1, have both addresses passed through
                                // FcpUtils.GetWwn, while iSCSI and other types keep their raw
                                // strings.
                                if (entry.ConnectionType.Value == (ushort)ConnectionType.FibreChannel)
                                {
                                    entry.NodeAddress = FcpUtils.GetWwn(entry.NodeAddress);
                                    entry.PortAddress = FcpUtils.GetWwn(entry.PortAddress);
                                }

                                if (!String.IsNullOrEmpty(entry.NodeAddress))
                                {
                                    PelnetiaLogger.LogTrace(String.Format("NodeAddress: {0}", entry.NodeAddress));
                                }
                                if (!String.IsNullOrEmpty(entry.PortAddress))
                                {
                                    PelnetiaLogger.LogTrace(String.Format("PortAddress: {0}", entry.PortAddress));
                                }
                                if (!String.IsNullOrEmpty(entry.ObjectId))
                                {
                                    PelnetiaLogger.LogTrace(String.Format("ObjectId: {0}", entry.ObjectId));
                                }

                                initiators.Add(entry);
                            }
                        }
                        return initiators;
                    }
                }
            }
             catch (PelnetiaException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                var pelnetiaException = new PelnetiaException("Failed to retrieve host initiator information", ex);
                PelnetiaLogger.LogError(pelnetiaException);
                throw pelnetiaException;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Numeric codes matched against the ConnectionType property read from each WMI initiator
        /// object. Only FibreChannel is tested in this class.
        /// </summary>
        private enum ConnectionType : ushort
        {
            Other = 0,
            FibreChannel = 1,
            iSCSI = 2,
            SAS = 3,
        }

    }
}

/*
 * Relays storage connection failures to subscribers: handlers register through the static event,
 * and OnConnectionFault calls them with the storage system name and a PowerShell Command and
 * returns their PowerShell output. Adding and removing handlers is serialized on one lock object.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

using SnapDrive.Pelnetia.Common.Logging;
using System.Diagnostics.CodeAnalysis;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    public class StorageConnectionFaultPublisher
    {
        public static event StorageConnectionFaultEvent StorageConnectionFaultEvt
        {
            add
            {
                lock (lockobj)
                {
                    storageConnectionFaultEvt += value;
                }
            }
            remove
            {
                lock (lockobj)
                {
                    storageConnectionFaultEvt -= value;
                }
            }
        }

        private static event StorageConnectionFaultEvent storageConnectionFaultEvt;

        private static volatile object lockobj = new object();

        /// <summary>
        /// Returns null when the name is null or empty, when nobody is subscribed, or when a
        /// handler throws; the exception is logged, not rethrown. With several handlers, the
        /// multicast call returns only the last handler's result.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static Collection<PSObject> OnConnectionFault(String storageSystemName, Command command)
        {
            using (LogScope scope = new LogScope())
            {
                Collection<PSObject> result = null;
                try
                {
                    if (string.IsNullOrEmpty(storageSystemName))
                        return result;

                    if (storageConnectionFaultEvt != null)
                    {
                        PelnetiaLogger.LogTrace(String.Format("UpdateCache, notifying of connection failure on '{0}'",
                            storageSystemName.ToString()));
                        result = storageConnectionFaultEvt(storageSystemName, command);
                    }
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogCriticalError(
                        String.Format("Failed to notify of connection failure on '{0}'. Error: {1}",
                            storageSystemName, ex.Message));
                }
                return result;
            }
        }

        /// <summary>
        /// Handlers get the failing storage system's name and the PowerShell command involved; the
        /// objects they return become OnConnectionFault's result.
        /// </summary>
        public delegate Collection<PSObject> StorageConnectionFaultEvent(String storageSystemName, Command command);
    }
}

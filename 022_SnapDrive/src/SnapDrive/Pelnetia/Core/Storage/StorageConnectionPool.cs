/*
 * Pools StorageConnection objects by SDStorageSystemId for one SnapDriveMode and keeps the pool
 * current as storage settings change and connections fail. The constructor subscribes two handlers
 * to static events: StorageSystemManager reports setting changes, and
 * StorageConnectionFaultPublisher reports connection faults. A setting change resolves or creates
 * the system id, drops that id's pooled connections and, for Add or Modify, asks for a connection
 * again at once. A fault drops the id's connections, gets a fresh one, points the failed
 * PowerShell command's Controller parameter at it and reruns the command. Both handlers lock the
 * base pool, and TrimExtraElements keeps only the connections with the newest ModifyTime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis; //*tt* EXCLUDE_FROM_CODE_COVERAGE
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

using SMCoreContracts;

using SnapDrive.Pelnetia.Common.Configuration;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.PowerShell;

using SnapDrive.Resources;


namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// SDW or server side.
    /// </summary>
    public class StorageConnectionPool : ResourcePool<SDStorageSystemId, StorageConnection>
    {
        /// <summary>
        /// After construction, this pool receives every setting change and every connection fault
        /// broadcast on the two static events, not only those for its own mode.
        /// </summary>
        public StorageConnectionPool(PoolConfigurationSettings<SDStorageSystemId, StorageConnection> configSettings, SnapDriveMode poolContext)
            : base(configSettings, poolContext)
        {
            StorageSystemManager.NotifyStorageConnectionPoolOfSettingChange +=
                new StorageSystemManagerChangeEvent(this.SettingStorageConnectionChangeListener);

            StorageConnectionFaultPublisher.StorageConnectionFaultEvt +=
                new StorageConnectionFaultPublisher.StorageConnectionFaultEvent(this.StorageConnectionFaultListener);
        }

        /// <summary>
        /// Removal builds fresh delegates, which still works because delegate equality compares
        /// target and method, so each one matches the handler added in the constructor.
        /// </summary>
        ~StorageConnectionPool()
        {
            StorageSystemManager.NotifyStorageConnectionPoolOfSettingChange -=
                new StorageSystemManagerChangeEvent(this.SettingStorageConnectionChangeListener);

            StorageConnectionFaultPublisher.StorageConnectionFaultEvt -=
                new StorageConnectionFaultPublisher.StorageConnectionFaultEvent(this.StorageConnectionFaultListener);
        }
        
        /// <summary>
        /// Updates the pool when a storage connection setting changes.
        /// </summary>
        private Boolean SettingStorageConnectionChangeListener(SDStorageSystemId changeId,
            SettingStorageConnection setting, ConfigSettingChange change)
        {
            // wasSuccessful becomes false only in the catch blocks, so skipping a setting meant
            // for the other mode still reports success.
            PelnetiaLogger.LogBeginFunction();
            Boolean wasSuccessful = true;
            try
            {
                // Both listeners take this same lock, so a setting update and a fault reconnect on
                // this pool never interleave their remove and get steps.
                lock (pool)
                {
                    // Every subscribed pool hears each notification, so a pool ignores settings
                    // whose SdwMode differs from its own poolContext.
                    if (setting.SdwMode != this.poolContext)
                    {
                        PelnetiaLogger.LogTrace(
                            String.Format("Update {0} pool. So skip {1} pool.",
                            setting.SdwMode.ToString(),
                            this.poolContext.ToString()));
                        return wasSuccessful;
                    }

                    PelnetiaLogger.LogTrace(
                        String.Format("Updating {0} pool.",
                        this.poolContext.ToString()));

                    #region 10.2 changes - This logic finds the storage system ID of the controller when the storage system ID exists in the cache.
                    // The id is resolved in order: use the passed id, else look it up by
                    // StorageSystemName, else generate a new storage system from the setting.
                    if (null == changeId)
                    {
                        changeId = StorageSystemManager.GetStorageSystemId(setting.StorageSystemName); 
                    }
                    if (null == changeId)
                    {
                        //
                        // This is a '*_snapdrive' command.
                        //

                         if(!setting.NetworkResourceId.IsValidId())
                            {
                                setting.NetworkResourceId = new SDNetworkResourceId(setting.StorageSystemName);
                            }
                        changeId = StorageSystemManager.GenerateStorageSystem(setting);
                    }
                    #endregion

                    // This throw is caught by the PelnetiaException handler below, which logs it
                    // and makes the method return false.
                    if (null == changeId)
                    {
                        PelnetiaLogger.LogTrace(
                        String.Format("Cannot get StorageSystemId for {0}",
                        setting.StorageSystemName));
                        throw new PelnetiaException(String.Format("Cannot find storage system {0}",
                            setting.StorageSystemName));
                        
                    }

                    // Map only drops connections, while Add and Modify drop and then acquire one.
                    // Any other ConfigSettingChange value falls through the switch unchanged and
                    // returns true.
                    switch (change)
                    {
                        case ConfigSettingChange.Map:
                            {
                            PelnetiaLogger.LogTrace(
                                String.Format("UpdateCache, removing item {0} from the StorageConnnection Pool",
                                    setting.StorageSystemName));
                            if (null != changeId)
                            {
                                // After removal, the next GetResource for this id must build a new
                                // connection from the current setting instead of reusing an old
                                // one.
                                RemoveResources(changeId);

                                PelnetiaLogger.LogTrace(
                                    String.Format("Removing item {0} with {1} from the StorageConnnection Pool",
                                        changeId.Name, (!String.IsNullOrEmpty(changeId.OperationContext) ? changeId.OperationContext : String.Empty)));
                            }
                            break;
                        }

                        case ConfigSettingChange.Add:
                        {
                            PelnetiaLogger.LogTrace(
                                String.Format("UpdateCache, Adding item {0} to the StorageConnnection Pool",
                                    setting.StorageSystemName));
                            if (null != changeId)
                            {
                                RemoveResources(changeId);

                                // Acquiring the handle right away makes the pool build the
                                // connection from the new setting now, so a failure is caught here
                                // and returned as false. The handle is released when the using
                                // block ends.
                                using (PelnetiaPooledObjectHandle<SDStorageSystemId, StorageConnection> storageConnectionObjHandle =
                                    GetResource(changeId))
                                {
                                    PelnetiaLogger.LogTrace(
                                        String.Format("Adding new setting of '{0}' with '{1}' to the storageConnection pool",
                                            changeId.Name, (!String.IsNullOrEmpty(changeId.OperationContext) ? changeId.OperationContext : String.Empty)));
                                }

                            }
                        }
                        break;

                        // Modify runs the same remove-then-acquire steps as Add; only the trace
                        // text differs.
                        case ConfigSettingChange.Modify:
                        {
                            PelnetiaLogger.LogTrace(
                                String.Format("UpdateCache, StorageConnnection Pool is being modified for item: '{0}'",
                                    setting.StorageSystemName));
                            if (null != changeId)
                            {
                                // Here actually it is just removing. It will add later when come here
                                RemoveResources(changeId);

                                // Here actually it will add the new connection into pool when get the connection
                                using (PelnetiaPooledObjectHandle<SDStorageSystemId, StorageConnection> storageConnectionObjHandle =
                                    GetResource(changeId))
                                {
                                    PelnetiaLogger.LogTrace(
                                        String.Format("Modification of storage connection '{0}' with '{1}' in the storageConnection pool",
                                            changeId.Name, (!String.IsNullOrEmpty(changeId.OperationContext) ? changeId.OperationContext : String.Empty)));
                                }
                                
                            }
                        }
                        break;
                    
                    } //End of Switch


                } //End of Lock

            } //End of Try Block
            catch (PelnetiaException nsfex)
            {
                // PelnetiaException and any other exception are handled the same way: log a
                // critical error and return false, so no exception reaches the event raiser.
                PelnetiaLogger.LogCriticalError(
                    String.Format("Failed to update storage connection pool with configuration setting '{0}' change '{1}'",
                        setting.StorageSystemName, change),
                    nsfex);
                wasSuccessful = false;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogCriticalError(
                    String.Format("Failed to update storage connection pool with configuration setting '{0}' change '{1}'",
                        setting.StorageSystemName, change),
                    ex);
                wasSuccessful = false;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return wasSuccessful;
        }

        /// <summary>
        /// Returns the output of the rerun command, or null when nothing was rerun: a blank name,
        /// an unknown id, a non-DataOntap system, a null command, or a swallowed error.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private Collection<PSObject> StorageConnectionFaultListener(String storageSystemName, Command command)
        {
            PelnetiaLogger.LogBeginFunction();
            Collection<PSObject> retPsObjects = null;
            try
            {
                lock (pool)
                {
                    // Returning inside the lock is allowed; the lock and the finally block still
                    // unwind.
                    if (String.IsNullOrEmpty(storageSystemName))
                    {
                        PelnetiaLogger.LogTrace("storageSystemName is null");
                        return retPsObjects;
                    }

                    SDStorageSystemId storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystemName);
                    if (null == storageSystemId)
                    {
                        PelnetiaLogger.LogTrace(String.Format("storageSystemId for {0} is null", storageSystemName));
                        return retPsObjects;
                    }

                    // Only systems whose OS type is DataOntap or not yet known are reconnected. An
                    // unknown type is written onto the id as DataOntap, so later reads of this id
                    // object see that value.
                    if (storageSystemId.StorageSystemOSType.HasValue &&
                        storageSystemId.StorageSystemOSType.Value != StorageSystemOSType.DataOntap)
                    {
                        PelnetiaLogger.LogTrace("Storage system is not DataONTAP. No need to reconnect.");
                        return retPsObjects;
                    }
                    else
                    {
                        //When the OSType has not been gotten. it will follow old logic
                        //At the same time it will set the default value to DataONTAP
                        storageSystemId.StorageSystemOSType =
                            StorageSystemOSType.DataOntap; 
                    }

                    PelnetiaLogger.LogTrace(String.Format("{0} is being removed from StorageConnnection Pool", storageSystemName));
                    // Removal comes before marking stale so that the GetResource below cannot
                    // return a pooled connection for this id and must build a fresh one.
                    RemoveResources(storageSystemId);
                    PelnetiaLogger.LogTrace(String.Format("Connection handles to {0} are being cleared", storageSystemName));
                    MarkStaleResources(storageSystemId);

                    using (PelnetiaPooledObjectHandle<SDStorageSystemId, StorageConnection> storageConnectionObjHandle =
                        GetResource(storageSystemId))
                    {

                        PelnetiaLogger.LogTrace(String.Format("{0} is added to StorageConnnection Pool", storageSystemName));

                        if (null != command)
                        {
                            // incase, there is already a Controller parameter, remove it
                            IEnumerable<CommandParameter> ctrlObj =
                                command.Parameters.Where((p) => { return p.Name.Equals("Controller"); });
                            if (null != ctrlObj && (0 < ctrlObj.Count()))
                            {
                                command.Parameters.Remove(ctrlObj.First());
                            }

                            command.Parameters.Add("Controller",
                                storageConnectionObjHandle.Instance.StorageSystem);

                            PelnetiaLogger.LogTrace(
                                String.Format("{0} is reconnected. Re-run the command", storageSystemName));

                            // The rerun uses the new connection's PSInvoker while the lock and the
                            // handle are still held.
                            retPsObjects = storageConnectionObjHandle.Instance.PSInvoker.RunCommand(command);
                        }
                    }

                } //End of Lock

            } //End of Try Block
            catch (PSHelperException psHelperEx)
            {
                // A PowerShell helper failure is logged and thrown again wrapped, so the caller
                // sees the rerun failed. Every other exception is only logged, and the method
                // returns null.
                String errMsg = String.Format(SDResources.PSHELPER_FAILEDTORU_216, command.ToString());
                PelnetiaLogger.LogCriticalError(errMsg, psHelperEx);
                throw new PSHelperException(errMsg, psHelperEx);
            }
            catch (PelnetiaException nsfex)
            {
                PelnetiaLogger.LogCriticalError(
                    String.Format("Failed to update storage connection pool for '{0}'", storageSystemName),
                    nsfex);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogCriticalError(
                    String.Format("Failed to update storage connection pool for '{0}'", storageSystemName),
                    ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return retPsObjects;
        }

        #region Overriden from ResourcePool<StorageConnection>

        /// <summary>
        /// A null or empty list returns early without calling the base trim.
        /// </summary>
        protected override void TrimExtraElements(List<StorageConnection> listObjects)
        {
            if (null == listObjects || 0 >= listObjects.Count)
            {
                return;
            }

            //Sorting the connection in list based on modification time.
            listObjects.Sort(CompareByModificationTime);

            //This StorageConnecton object should be in the end of List as it is latest.
            //i.e "lastElement" object.
            DateTime lastElementModificationTime =
                listObjects[listObjects.Count - 1].StorageSystemId.ModifyTime;

            //Remove all the elements that are "before" lastElementModificationTime
            //i.e if Cached SC in List was created "before" the lastElementModificationTime

            //Ensure that all cached StorageConnections Creation time is before lastElementModificationTime
            //Remove all these connections, since we destroyed all Instances of StorageConnector
            for (int index = 0; index < listObjects.Count; index++)
            {
                // Removing an element resets index to -1, so the loop's increment restarts the
                // scan at 0. For times [t1, t3, t2, t3], the entries t1 and t2 are removed and
                // [t3, t3] remains: only entries tied with the newest time survive.
                if (listObjects[index].StorageSystemId.ModifyTime < lastElementModificationTime)
                {
                    listObjects.RemoveAt(index);
                    index = -1;
                    //Since list is now 'mutated', so need to begin iteration from start
                }
            }

            // The base trim then works only on the connections that share the newest ModifyTime.
            base.TrimExtraElements(listObjects); 

        }

        /// <summary>
        /// Comparer function based on modification time.
        /// </summary>
        private static Int32 CompareByModificationTime(StorageConnection lhsConnection, StorageConnection rhsConnection)
        {
            //Compare() method according to .NET standard specification of "IComparer"
            if (null == lhsConnection || null == rhsConnection)
            {
                // Nulls sort before non-null connections and two nulls compare equal; for example,
                // (null, c) gives -1 and (c, null) gives 1.
                if (null == lhsConnection && null == rhsConnection)
                {
                    return 0;
                }
                else if (null == lhsConnection && null != rhsConnection)
                {
                    return -1;
                }
                else if (null != lhsConnection && null == rhsConnection)
                {
                    return 1;
                }
            }

            // For two non-null connections, this is DateTime.CompareTo on their ids' ModifyTime,
            // which gives ascending order by time.
            return lhsConnection.StorageSystemId.ModifyTime.CompareTo(rhsConnection.StorageSystemId.ModifyTime);
        }

        #endregion
    }
}

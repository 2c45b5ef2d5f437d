/*
 * Decides which discovered SQL Server databases, instances and availability-group replicas can be
 * selected, then groups selectable databases that share storage volumes. Execute reads the
 * discovery response from the workflow context and skips failed results. Instances and replicas
 * get IsSelectable from their databases, and standalone databases get it from their storage
 * groups; a standalone database that turns out unselectable gets a failed result.
 * GetDatabasesOnVolume then walks the databases of the non-failed instance results, using
 * VolumeGroupIndex as shared state: -1 means not yet grouped, -2 unselectable, 0 claimed by a
 * group being built, and afterwards a group number.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using SnapMgrContracts.Workflow;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;
using SnapMgrCoreResource;




namespace SnapMgrCoreService.Workflows.Activities.SMSQL 

{
    public class ValidateDiscoveredResourcesActivity : SmActivity
    {
        /// <summary>
        /// Identifies the volume behind one storage resource by filer name, volume name and storage
        /// type. Only LUNs (recorded as SAN) and directories (recorded as NAS) are recognized, so a
        /// LUN and a directory on the same volume never match.
        /// </summary>
        public class VolumeInfo
        {
            public String szFilerName
            {
                get;
                set;
            }

            public String szVolumeName
            {
                get;
                set;
            }

            public String StorageType
            {
                get;
                set;
            } 

            /// <summary>
            /// A null resource, or any other resource type, leaves all three properties null. A
            /// null StorageSystemId or Volume leaves just that name null.
            /// </summary>
            public VolumeInfo(SDStorageResource storageSystemResource)
            
            {
                if (storageSystemResource == null)
                {
                    return;
                }

                if (storageSystemResource is SDStorageSystemLUN)
                {
                    SDStorageSystemLUN lun = storageSystemResource as SDStorageSystemLUN;
                    if (lun.StorageSystemId != null)
                    {
                        szFilerName = lun.StorageSystemId.Name;
                    }
                    if (lun.Volume != null)
                    {
                        szVolumeName = lun.Volume.Name;
                    }
                    StorageType = ResourceStorageType.SAN.ToString();
                }
                else if (storageSystemResource is SDStorageSystemDirectory)
                {
                    SDStorageSystemDirectory dir = storageSystemResource as SDStorageSystemDirectory;
                    szFilerName =  dir.StorageSystemId == null ? null : dir.StorageSystemId.Name;
                    szVolumeName = dir.Volume == null ? null : dir.Volume.Name;
                    StorageType = ResourceStorageType.NAS.ToString();
                }
            }

        }

        /// <summary>
        /// Used by the grouping methods to intersect volume lists. Two volumes match when the filer
        /// and volume names agree, ignoring case under the current culture, and the storage type
        /// strings are equal.
        /// </summary>
        private  class VolComparer : IEqualityComparer<VolumeInfo>
        {
            // Vol are equal if their names are equal.
            public bool Equals(VolumeInfo x, VolumeInfo y)
            {
                //Check whether the compared objects reference the same data. 
                if (Object.ReferenceEquals(x, y)) return true;

                //Check whether any of the compared objects is null. 
                if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                    return false;

                // An entry with a missing filer or volume name matches no other entry, so
                // resources whose names were not resolved never pull databases into a group.
                if (x.szFilerName == null || x.szVolumeName == null || y.szFilerName == null || y.szVolumeName == null)
                    return false;

                //Check whether the VolumeInfo' properties are equal. 
                return x.szVolumeName.Equals(y.szVolumeName, StringComparison.CurrentCultureIgnoreCase) &&
                    x.szFilerName.Equals(y.szFilerName, StringComparison.CurrentCultureIgnoreCase) &&
                    x.StorageType == y.StorageType;
            }

            /// <summary>
            /// The hash uses culture-sensitive, case-insensitive string hashes for the filer and
            /// volume names, matching Equals.
            /// </summary>
            public int GetHashCode(VolumeInfo VolumeInfo)
            {
                //Check whether the object is null 
                if (Object.ReferenceEquals(VolumeInfo, null)) return 0;

                //Get hash code for the FilerName field if it is not null. 
                int hashVolume = VolumeInfo.szFilerName == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(VolumeInfo.szFilerName);

                //Get hash code for the VolumeName field if it is not null. 
                int hashProductCode = VolumeInfo.szVolumeName == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(VolumeInfo.szVolumeName);

                //Get hash code for the Storage field. 
                int hashStorage = VolumeInfo.StorageType == null ? 0 : VolumeInfo.StorageType.ToString().GetHashCode();

                //Calculate the hash code for the VolInfo. 
                return hashVolume ^ hashProductCode ^ hashStorage;
            }

        }

        public ValidateDiscoveredResourcesActivity()
            : base()
        {
            this.Name = "Validating Discovery";
        }

        /// <summary>
        /// Errors from the response lookup or from the lambdas below, including the
        /// ArgumentException for a missing response, become the returned Result via
        /// SmExceptionHandler. Grouping errors are caught and logged inside GetDatabasesOnVolume
        /// and never reach this catch.
        /// </summary>
        public override SMResult Execute(SmWorkflowContext workflowContext, SmRequest request)
        {
          
            LogUtility.WriteLog("ValidateDiscoveredResourcesActivity Begin");
            Result = new SMResult();
            try
            {
                
                    var discoverResourcesResponse = workflowContext.Get<SmDiscoverResourcesResponse>("DISCOVER_RESOURCES");

                    if (discoverResourcesResponse == null)
                    {
                        throw new ArgumentException("Validation failed: No resources found");
                    }

                    // Each operation result's Target is tested in turn as an availability group,
                    // an SQL Server instance, then a database. Results already marked failed are
                    // left untouched.
                    discoverResourcesResponse.Resources.ForEach(discoveredResult =>
                    discoveredResult.OperationResults.ForEach(operationResult =>
                    {
                        if (operationResult.Result != null && operationResult.Result.Failed())
                        {
                            return;
                        }

                        SmSqlAvailabilityGroup ag = operationResult.Target as SmSqlAvailabilityGroup;
                        if (ag != null)
                        {
                            if (ag.Replicas == null)
                            {
                                return;
                            }

                            // Each replica copies its instance's selectability: the instance is
                            // selectable when at least one of its selectable databases has usable
                            // storage. Replicas without an instance keep their current flags.
                            ag.Replicas.ForEach(replica =>
                            {
                                if (replica.Instance == null)
                                {
                                    return;
                                }

                                replica.Instance.IsSelectable = IsInstanceSelectable(replica.Instance);
                                replica.IsSelectable = replica.Instance.IsSelectable;                                
                            });

                            return;
                        }

                        // A standalone instance follows the same at-least-one-database rule. As a
                        // side effect, its databases that fail the storage check are switched to
                        // unselectable.
                        SmSQLServerInstance instance = operationResult.Target as SmSQLServerInstance;
                        if (instance != null)
                        {
                             instance.IsSelectable = IsInstanceSelectable(instance);
                             return;
                        }

                        // Databases that are already unselectable get no error message. Only
                        // databases that lose selectability here are reported.
                        SmSqlDb database = operationResult.Target as SmSqlDb;
                        if (database == null || !database.IsSelectable)
                        {
                            return;
                        }

                        if (UpdateSelectable(database))
                        {
                            return;
                        }

                        // A null Result is created before updating, so the failure is recorded
                        // with code -1 and the INVALID_RESOURCE text formatted with the database
                        // Id.
                        operationResult.Result = operationResult.Result ?? new SMResult();
                        operationResult.Result.Update(string.Format(SnapMgrResourceAccessor.GetString("INVALID_RESOURCE"), database.Id), -1);                        
                    }));

                     // Grouping runs only after every selectability flag above is settled, because
                     // it moves unselectable databases to -2 and groups only selectable ones.
                     GetDatabasesOnVolume(discoverResourcesResponse.Resources);
            }
            catch (Exception ex)
            {
                Result = SmExceptionHandler.ToResult(ex, "Execute");
            }
            finally
            {
                LogUtility.WriteLog("ValidateDiscoveredResourcesActivity Done");
            }

            return Result;
        }

        /// <summary>
        /// Splits the selectable databases of non-failed instance results into groups connected
        /// through shared volumes, and gives each group one VolumeGroupIndex. A database still at
        /// -1 seeds a new group and is set to 0. GroupingDatabasesNonRecusive then adds every
        /// database reachable through shared volumes, including databases on other instances.
        /// </summary>
        private void GetDatabasesOnVolume(List<SmResourceResult> Resources)
        { 
            try
            {
                List<List< SmSqlDb >> dblist = new List<List<SmSqlDb>>();

                Resources.ForEach(discoveredResult =>
                discoveredResult.OperationResults.ForEach(operationResult =>
                     {
                          
                        if (operationResult.Result != null && operationResult.Result.Failed())
                          {
                               return;
                          }

                        SmSQLServerInstance instance = operationResult.Target as SmSQLServerInstance;
                        if (instance != null)
                          {
                                List<SmSqlDb> InstanceDbs = instance.Databases;
                                InstanceDbs.ForEach(database =>
                                                {
                                                      if (!database.IsSelectable)
                                                        {
                                                             database.VolumeGroupIndex=-2;
                                                             return;
                                                        }
                                                      // A database already claimed by an earlier group
                                                      // during this walk is no longer at -1, so it neither
                                                      // starts a new group nor joins another one.
                                                      if (database.VolumeGroupIndex==-1)
                                                        {
                                                            List<SmSqlDb> newInputDbs = new List<SmSqlDb>();
                                                       
                                                            newInputDbs.Add(database);
                                                            LogUtility.WriteLog("DatabaseOnVolume selected: " + database.Name);
                                                            
                                                                database.VolumeGroupIndex=0;
                                                                GroupingDatabasesNonRecusive(Resources, newInputDbs);
                                                            
                                                            dblist.Add(newInputDbs);
                                                        }
                                                });
                          }
                     }));

                     // A group's index is the seed database's SQLInstance hash plus a counter that
                     // runs over all groups, not per instance. Example: if the first seed's
                     // instance hashes to 1000 and the second's to 5000, the groups get 1000 and
                     // 5001. Two groups from one instance hashing to 1000 would get 1000 and 1001.
                     int i=0;
                     
                     foreach (var dbs in dblist)
                     {
                            
                            int index = dbs.First().SQLInstance.GetHashCode() + i;
                            dbs.ForEach(db =>
                                {
                                      db.VolumeGroupIndex =  index;
                                });
                           
                           ++i;
                     }

            }
            catch (Exception ex)
            {
                // Exceptions, for example from a null Databases list or SQLInstance, are logged
                // but not rethrown. The activity's Result is unchanged, and databases can be left
                // at 0 or -1.
                LogUtility.WriteLog(eLogLevel.Error, "GetDatabasesOnVolume failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Grows inputDbs to every database connected to it through shared volumes, across all
        /// non-failed instances. Each pass rebuilds the volume list from the current members,
        /// checks each selectable database still at -1, and repeats while the pass added something.
        /// Example, seeding A: if A is on vol1, B on vol1 and vol2, and C on vol2, pass one adds
        /// only B, since C is compared against vol1 alone. Pass two adds C, and pass three adds
        /// nothing and ends the loop.
        /// </summary>
        private void GroupingDatabasesNonRecusive(List<SmResourceResult> Resources, List<SmSqlDb> inputDbs)
        {
            try
            {
                bool continuEbool = false;

                do
                {
                    continuEbool = false;
                    // Members are added during a pass, but their volumes count only from the next
                    // pass, because this list is built once at the start of each pass.
                    var iinputVolumes = inputDbs.SelectMany(inputdb => inputdb.AppFileStorageGroups.SelectMany(appgroup => appgroup.StorageFootPrint.StorageSystemResources.Select(resource => new VolumeInfo(resource)))).Distinct().ToList();

                     foreach (var discoveredResult in Resources)
                     {
                          foreach (var operationResult in discoveredResult.OperationResults)
                          {
                                if (operationResult.Result != null && operationResult.Result.Failed())
                                     {
                                         continue;
                                     }
                                SmSQLServerInstance instance = operationResult.Target as SmSQLServerInstance;
                                if (instance != null)
                                    {
                                        foreach(SmSqlDb database in  instance.Databases)
                                        {
                                                                                             if (!database.IsSelectable)
                                            {
                                                database.VolumeGroupIndex = -2;  
                                                continue;
                                            }
                                            if (database.VolumeGroupIndex==-1)
                                            {
                                                                                                List<VolumeInfo>  newFile = database.AppFileStorageGroups.SelectMany(appgroup => appgroup.StorageFootPrint.StorageSystemResources.Select(res => new VolumeInfo(res))).Distinct().ToList();

                                                    // Intersect with VolComparer keeps the input volumes
                                                    // that also appear in the candidate's volumes, and a
                                                    // single shared volume is enough for the candidate
                                                    // to join.
                                                    if (iinputVolumes.Distinct().ToList().Intersect(newFile.ToList(), new VolComparer()).ToList().Count > 0 )
                                                    {

                                                        inputDbs.Add(database);
                                                        // Setting 0 claims the database, so later passes and
                                                        // later seeds in GetDatabasesOnVolume skip it.
                                                        database.VolumeGroupIndex=0;
                                                        LogUtility.WriteLog("          DatabaseOnVolume matched: " + database.Name);
                                                        continuEbool = true;
                                                    }
                                                    else
                                                    {
                                                        LogUtility.WriteLog("          DatabaseOnVolume NOT matched: " + database.Name);
                                                    }
                                            }
                                        }
                                    }
                          }
                     }
                     LogUtility.WriteLog("DatabaseOnVolume - finished this loop");
                } while (continuEbool);

            }
            catch (Exception ex)
            {
                // An exception, for example from a null AppFileStorageGroups, footprint or
                // resource list, stops the growth early and is only logged. The group is left as
                // far as it had been built.
                LogUtility.WriteLog(eLogLevel.Error, "GroupingDatabasesRecusive failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the same connected group by recursion. After each match it calls itself with the
        /// enlarged list and a fresh volume list, then the outer call resumes its own scan with its
        /// older volume list. Databases already claimed are skipped at every level, since their
        /// index is no longer -1.
        /// </summary>
        private void GroupingDatabasesRecusive(List<SmResourceResult> Resources, List<SmSqlDb> inputDbs)
        {
            try
            {
                var iinputVolumes = inputDbs.SelectMany(inputdb => inputdb.AppFileStorageGroups.SelectMany(appgroup => appgroup.StorageFootPrint.StorageSystemResources.Select(resource => new VolumeInfo(resource)))).Distinct().ToList();

                 foreach (var discoveredResult in Resources)
                 {
                      foreach (var operationResult in discoveredResult.OperationResults)
                      {
                            if (operationResult.Result != null && operationResult.Result.Failed())
                                 {
                                     continue;
                                 }

                            SmSQLServerInstance instance = operationResult.Target as SmSQLServerInstance;
                            if (instance != null)
                                {
                                    foreach(SmSqlDb database in  instance.Databases)
                                    {
                                        if (!database.IsSelectable)
                                        {
                                            database.VolumeGroupIndex = -2;  
                                            continue;
                                        }
                                        if (database.VolumeGroupIndex==-1)
                                        {
                                            // build the new resource volume structure.
                                            List<VolumeInfo> newFile = database.AppFileStorageGroups.SelectMany(appgroup => appgroup.StorageFootPrint.StorageSystemResources.Select(res => new VolumeInfo(res))).Distinct().ToList();
                                         
                                              if (iinputVolumes.Intersect(newFile, new VolComparer()).ToList().Count > 0 )
                                                {

                                                    inputDbs.Add(database);
                                                    database.VolumeGroupIndex=0;

                                                    LogUtility.WriteLog("          DatabaseOnVolume matched: " + database.Name);

                                                    GroupingDatabasesRecusive(Resources, inputDbs);
                                                }
                                            else
                                            {
                                                LogUtility.WriteLog("          DatabaseOnVolume NOT matched: " + database.Name);
                                            }
                                        }
                                    }
                                }
                      }
                 }
                LogUtility.WriteLog("DatabaseOnVolume - finished this loop");

            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, "GroupingDatabasesRecusive failed: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Storage counts as usable only when the group has at least one file and a footprint with
        /// at least one storage system resource. A null Files list throws instead of returning
        /// false.
        /// </summary>
        private bool IsStorageOnGaldaLor(SmAppFileStorageGroup appFileStorageGroup)
        {
            return appFileStorageGroup.Files.Any() && appFileStorageGroup.StorageFootPrint != null && appFileStorageGroup.StorageFootPrint.StorageSystemResources != null && appFileStorageGroup.StorageFootPrint.StorageSystemResources.Any();
        }

        /// <summary>
        /// Writes the outcome into IsSelectable and also returns it. A database with no storage
        /// groups is unselectable; otherwise every group must pass IsStorageOnGaldaLor. Example:
        /// with two groups, one of whose footprints has no resources, the result is false.
        /// </summary>
        private bool UpdateSelectable(SmSqlDb database)
        {
            if (database.AppFileStorageGroups == null || !database.AppFileStorageGroups.Any())
            {
                database.IsSelectable = false;
            }
            else
            {
                database.IsSelectable = database.AppFileStorageGroups.All(IsStorageOnGaldaLor);
            }

            return database.IsSelectable;
        }

        /// <summary>
        /// Returns true if at least one database that was selectable still passes UpdateSelectable,
        /// and already unselectable databases are not rechecked. Every selectable database is
        /// checked, so each one's flag gets updated, and an instance with no databases returns
        /// false.
        /// </summary>
        private bool IsInstanceSelectable(SmSQLServerInstance instance)
        {
            bool atleastOneDbOnGaldaLor = false;

            instance.Databases.ForEach(database =>
            {
                if (!database.IsSelectable)
                {
                    return;
                }

                if (UpdateSelectable(database))
                {
                    atleastOneDbOnGaldaLor = true;
                }                
            });

            return atleastOneDbOnGaldaLor;
        }

        public override SMResult Cancel(SmRequest request)
        {
            throw new NotImplementedException();
        }
      
       
    }
    
}

/*
 * Builds the list of migratable backup groups for a SQL migration request. GetMigratableBackups
 * fills instance-level caches on its first call and reuses them later: the migratable resources
 * response, the dataset-to-backup mapping, and the host, cluster and combined discovery responses.
 * The combined discovery must be built after both discovery calls, and the managed databases are
 * computed only after that. It then takes one of two paths. A proposed dataset is looked up in the
 * mapping and its backups are consolidated; otherwise untagged backups get a matching proposed
 * dataset and policy, log backups are added, and after consolidation each log backup is split into
 * its own entry.
 */
namespace GaldaLor.SnapManager.SmSqlMigrator
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Text;

    using Microsoft.Win32;

    using SMCoreContracts;
    using SMCoreContracts.Migration;

    using SnapMgrContracts;

    using SnapMgrHelper;
    #endregion

    public partial class SqlMigrationManager
    {
        #region Private Methods

        /// <summary>
        /// Fills one SmSqlBackupInfo from a backup header table by matching column names. With
        /// several rows, each row overwrites the same fields, so the last row's values are the ones
        /// returned. Columns not named below are ignored, and an empty table gives an object with
        /// no fields set.
        /// </summary>
        private SmSqlBackupInfo GetBackupHeader(DataTable dt)
        {
            var sqlBackIt = new SmSqlBackupInfo();
            foreach (DataRow backUpInfo in dt.Rows)
            {
                foreach (DataColumn column in dt.Columns)
                {
                    // Matching is by the column's text and is case-sensitive; a column spelled
                    // differently falls through to the default case.
                    switch (column.ToString())
                    {
                        case "FirstLSN":
                            // LSN values are parsed as decimal from the cell's string form. A cell
                            // that does not parse, such as an empty one, makes decimal.Parse throw
                            // out of this method.
                            sqlBackIt.FirstLSN = decimal.Parse(backUpInfo[column].ToString());
                            break;
                        case "LastLSN":
                            sqlBackIt.LastLSN = decimal.Parse(backUpInfo[column].ToString());
                            break;
                        case "BackupStartDate":
                            sqlBackIt.StartTime =
                                DateTime.Parse(backUpInfo[column].ToString());
                            // StartTime was just assigned from DateTime.Parse, so it is not null
                            // here. DateCreated therefore always receives the parsed start time in
                            // SMSQL_DATETIME_FORMAT, and DateTime.Now is never used.
                            DateTime d = sqlBackIt.StartTime != null ? sqlBackIt.StartTime.Value : DateTime.Now;
                            if (sqlBackIt.StartTime != null)
                                sqlBackIt.DateCreated = d.ToString(SmSqlHelper.SMSQL_DATETIME_FORMAT);
                            break;
                        case "BackupFinishDate":
                            sqlBackIt.EndTime =
                                DateTime.Parse(backUpInfo[column].ToString());
                            break;

                        case "FirstRecoveryForkID":
                            // The row's FirstRecoveryForkID goes to FirstRecoveryForkId and its
                            // RecoveryForkID to LastRecoveryForkId, both kept as strings.
                            sqlBackIt.FirstRecoveryForkId = backUpInfo[column].ToString();
                            break;
                        case "RecoveryForkID":
                            sqlBackIt.LastRecoveryForkId = backUpInfo[column].ToString();
                            break;
                        default:
                            break;
                    }
                }
            }

            return sqlBackIt;
        }

        /// <summary>
        /// Joins the database names from every metadata entry into one sorted, space-separated
        /// string; duplicates are kept. For example, entries naming "Sales" and "Hr" give "Hr
        /// Sales". An empty collection returns an empty string before the end message is logged.
        /// </summary>
        private string GetDatasetFromBackupMetadata(List<SMSQLBackupMetadata> smsqlBackupMetadataList)
        {
            SnapMgrHelper.LogManager.Log(
                SnapMgrContracts.eLogLevel.Info, "GetDatasetFromBackupMetadata Start");
            var listDbName = new List<string>();
            foreach (var smsqlBackupMetadata in smsqlBackupMetadataList)
            {
                foreach (SMSQLDatabaseMetadata smsqlDatabaseMetadata in smsqlBackupMetadata.DbMetadatalList)
                {
                    listDbName.Add(smsqlDatabaseMetadata.DatabaseName);
                }
            }
            if (listDbName.Count == 0)
                return string.Empty;
            // Sorting makes the same set of names produce the same string whatever order the
            // metadata lists them in.
            listDbName.Sort();
            var datasetName = new StringBuilder();
            foreach (var s in listDbName)
            {
                datasetName = datasetName.Append(" " + s);
            }
            if (datasetName.Length > 0)
            {
                // Each name was appended with a leading space, so only the first character needs
                // removing to trim the result.
                if (datasetName[0] == ' ')
                    datasetName.Remove(0, 1);
            }
            SnapMgrHelper.LogManager.Log(SnapMgrContracts.eLogLevel.Info, "GetDatasetFromBackupMetadata End");

            return datasetName.ToString();
        }

        /// <summary>
        /// Returns the migratable backup groups for one request. Any exception is logged and turned
        /// into an error result with code -1. The job log context opened from the job id (-1 when
        /// there is no job) is closed in the finally block on every path, including the early
        /// return.
        /// </summary>
        public SmGetMigratableBackupsResponse GetMigratableBackups(SmGetMigratableBackupsRequest request)
        {
            var response = new SmGetMigratableBackupsResponse { BackupGroups = new List<SmMigratableBackupGroup>(), Result = new SMResult() };

            var jid = request.Job != null ? request.Job.Id : -1;

            try
            {
                SnapMgrContracts.LogUtility.SetJobContext(jid);
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Info, "GetMigratableBackups start");
                // The resources response is computed once per manager instance, using this
                // request's credentials and HostEx. Later calls reuse it even if their request
                // differs.
                if (_smGetMigratableResourcesResponse == null)
                {
                    var smGetMigratableResourcesRequest = new SmGetMigratableResourcesRequest();

                    smGetMigratableResourcesRequest.UserOperationContext.User.Auth = request.UserOperationContext.User.Auth;
                    smGetMigratableResourcesRequest.HostEx = request.HostEx;

                    SnapMgrHelper.LogManager.Log(
                        SnapMgrContracts.eLogLevel.Info,
                        "Going to Call  GetMigratableResources from GetMigratableBackups.");
                    _smGetMigratableResourcesResponse = GetMigratableResources(smGetMigratableResourcesRequest);
                }

                SmCanMigrateResponse getBaseSqlregresponse = null;
                GetBaseSqlRegistry(out getBaseSqlregresponse);

                // A non-zero error code from the registry check stops processing; the response
                // carries an error result and BackupGroups stays an empty list.
                if (getBaseSqlregresponse.Result._errorCode != 0)
                {
                    SmSqlHelper.ReturnErrorResult(
                        response.Result, 
                        "GetMigratableBackups failed as can't find Migratable SMSQL Product Installed.", 
                        -1);

                    return response;
                }

                // The mapping is built once and then reused. Each key is a dataset string such as
                // "INST\DbA$INST\DbB", and each value is the list of backup metadata taken for
                // that set of databases.
                if (_dataset_BackupMapping == null)
                {
                    _dataset_BackupMapping = new Dictionary<string, List<SMSQLBackupMetadata>>();

                    var snapinfoPaths = GetSnapInfoPaths(RegistryPath);
                    // The backup-name-to-metadata dictionary has its own cache, so it is read from
                    // the snapinfo paths only if nothing has filled it yet.
                    if (_dicbackupNameBackupMetadatas == null)
                    {
                        _dicbackupNameBackupMetadatas = GetBackupNameWithBackupMetadataList(
                            snapinfoPaths, request.UserOperationContext.User.Auth);
                    }

                    var lstSmsqlBackupMetadatalLists = GetDBBackupMetadataList(
                        _dicbackupNameBackupMetadatas);

                    var listSmsqlBackupMetadata = new List<SMSQLBackupMetadata>();

                    foreach (var lst in lstSmsqlBackupMetadatalLists.Values)
                    {
                        listSmsqlBackupMetadata.AddRange(lst);
                    }

                    // When instances have been deleted, a backup is kept only if the instance of
                    // its first database matches, case-insensitively, an instance still in
                    // _lstSqlServerInstances. Only DbMetadatalList[0] is checked, so that list
                    // must not be empty.
                    if (_deletedInstances != null && _deletedInstances.Count > 0)
                    {
                        listSmsqlBackupMetadata = listSmsqlBackupMetadata.FindAll(
                            p =>
                            _lstSqlServerInstances.Exists(
                                Q =>
                                Q.Name.ToLower()
                                == p.DbMetadatalList[0].InstanceName.ToLower()));
                    }

                    // Backups that share a snapshot name form one group, and each group yields one
                    // dataset string.
                    var groupSMSQLBackupMetadata = listSmsqlBackupMetadata.GroupBy(p => p.SnapShotName);

                    //The Idea is many backups could have the same dataset name. We need to combine them
                    //together to form a migratable backup group.
                    foreach (var smsqlBackupMetadata in groupSMSQLBackupMetadata)
                    {
                        var datasetName = string.Empty;
                        var lstSmsqlMetadatas = new List<SMSQLBackupMetadata>();
                        foreach (SMSQLBackupMetadata smsqlMetadata in smsqlBackupMetadata)
                        {
                            lstSmsqlMetadatas.Add(smsqlMetadata);
                            foreach (SMSQLDatabaseMetadata dbMetadata in smsqlMetadata.DbMetadatalList)
                            {
                                // Each database adds "instance\database$" in metadata order. For
                                // instance INST with DbA and DbB this gives "INST\DbA$INST\DbB$";
                                // the trailing "$" is then cut to "INST\DbA$INST\DbB".
                                datasetName += dbMetadata.InstanceName + "\\" + dbMetadata.DatabaseName + "$";
                            }
                        }

                        if (datasetName.EndsWith("$"))
                        {
                            // EndsWith has been checked, so LastIndexOf finds the final character
                            // and Remove drops only the trailing "$".
                            datasetName = datasetName.Remove(datasetName.LastIndexOf("$"));
                        }

                        var indexOfDatset = -1;
                        if (IsDatasetPresentInList(datasetName, _dataset_BackupMapping.Keys, out indexOfDatset))
                        {
                            // The index from IsDatasetPresentInList is a position in the key
                            // enumeration. Keys are copied to an array to read the key at that
                            // position, and the dictionary is not changed between the two calls.
                            var strKey = _dataset_BackupMapping.Keys.ToArray()[indexOfDatset];
                            var lstSmsqlMetadataTemp = _dataset_BackupMapping[strKey];
                            // The group's backups are appended in place to the existing entry, so
                            // later groups for the same dataset accumulate under the key that was
                            // stored first.
                            lstSmsqlMetadataTemp.AddRange(lstSmsqlMetadatas);
                            continue;
                        }

                        _dataset_BackupMapping.Add(datasetName, lstSmsqlMetadatas);
                    }
                }

                if (_smDiscoverHostResourcesResponse == null)
                {
                    SnapMgrHelper.LogManager.Log(
                        SnapMgrContracts.eLogLevel.Info,
                        "Going to Call  Discovery from GetMigratableBackups.");
                    // Host-level discovery (flag false) and cluster discovery (flag true) are
                    // fetched once each with the request's credentials and then cached.
                    _smDiscoverHostResourcesResponse = GetSqlDiscoveredResouces(request.UserOperationContext.User.Auth, false);
                }

                if (_smDiscoverClusterResourcesResponse == null)
                {
                    SnapMgrHelper.LogManager.Log(
                        SnapMgrContracts.eLogLevel.Info,
                        "Going to Call cluster  Discovery from GetMigratableBackups.");
                    _smDiscoverClusterResourcesResponse =
                        GetSqlDiscoveredResouces(request.UserOperationContext.User.Auth, true);
                }

                if (_smDiscoverClusterAndHstResourcesResponse == null)
                {
                    // The combined response depends on both discovery responses above, so it must
                    // be built after them.
                    GetHostAndClusterDiscoveryCombined();
                }

                var lstGaldalorManagedDBs = GetGaldalorManagedDBs(
                    _smGetMigratableResourcesResponse, _smDiscoverClusterAndHstResourcesResponse);

                List<SMSQLBackupMetadata> listOfBackups = null;

                List<SmMigratableBackupGroup> lstCosolidatedBackupGroups = null;


                // This path handles a proposed dataset. Only the first proposed dataset is used,
                // so an empty ProposedDatasets list throws and ends in the error result.
                if (request.ProposedDatasets != null && !request.OrphanedBackups)
                {
                    SnapMgrHelper.LogManager.Log(
                        SnapMgrContracts.eLogLevel.Info,
                        "Dataset/Policies for which backups is to be found");
                    LogProposedDataSet(request.ProposedDatasets[0]);
                    var proposedDatasetName = getStringDatasetFromProtectionGroup(
                        request.ProposedDatasets[0], lstGaldalorManagedDBs);
                    // An empty dataset string skips the lookup, so listOfBackups stays null and
                    // the no-backups branch below runs.
                    if (!string.IsNullOrEmpty(proposedDatasetName))
                    {
                        var indexOfDatset = -1;
                        if (IsDatasetPresentInList(proposedDatasetName, _dataset_BackupMapping.Keys, out indexOfDatset))
                        {
                            var strKey =
                                _dataset_BackupMapping.Keys
                                .ToArray()[indexOfDatset];
                            listOfBackups = _dataset_BackupMapping[strKey];
                            SnapMgrHelper.LogManager.Log(
                                SnapMgrContracts.eLogLevel.Info,
                                "Backup Found for the Proposed dataset " +
                                proposedDatasetName);
                            if (listOfBackups != null)
                            {
                                SnapMgrHelper.LogManager.Log(
                                    SnapMgrContracts.eLogLevel.Info,
                                    "Count of backup found= " +
                                    listOfBackups.Count);
                            }
                        }
                    }


                    // When nothing was found, lstCosolidatedBackupGroups remains null, and
                    // BackupGroups is set to null instead of the initial empty list.
                    if (listOfBackups != null)
                    {

                        var migratableBackups = GetListOfMigratableBackups(
                            request.ProposedDatasets[0],
                            listOfBackups, request.UserOperationContext.User.Auth);
                        lstCosolidatedBackupGroups = ConsolidateMigratableBackups(migratableBackups);
                        WriteBackupsToLog(lstCosolidatedBackupGroups);
                    }
                    else
                    {
                        SnapMgrHelper.LogManager.Log(
                            SnapMgrContracts.eLogLevel.Info,
                            "No Backups found for Dataset");
                    }
                }
                else
                {
                    //Now process the orphaned backups.
                    //Get Database which have not been associated with any backup.
                    SnapMgrHelper.LogManager.Log(
                        SnapMgrContracts.eLogLevel.Info, "request.OrphanedBackups ==true");
                    // In the orphaned path, ProposedDatasets may be null; it is passed on
                    // unchanged to both helpers.
                    var lstMigratableBackupFromOnDemandBackupMetadata =
                    GetBackupsNotTaggedWithProposedDtaset(request.UserOperationContext.User.Auth,
                            lstGaldalorManagedDBs,
                            _dataset_BackupMapping,
                            request.ProposedDatasets);

                    //If on demand backupis done with two policy i.e full and log,then depending
                    //on uppipe db access..full,full,log,log combination can happen.Now if user deletes the
                    //snapshots associated with these backups.each combination is treated as independent backup
                    //and shown as backup by migration app.but none of them is usable.Hence to avoid this we will
                    //associated dataset and policies with each migratable backup.And then consolidate them.

                    lstMigratableBackupFromOnDemandBackupMetadata = AssociateDatasetAndPolicyForOnDemandBackps(
                        lstMigratableBackupFromOnDemandBackupMetadata, 
                        request.ProposedDatasets,
                        lstGaldalorManagedDBs);
                    // Log backups are added after the dataset association, so they keep the
                    // generated policy from GetLogBackups and are not matched to a proposed
                    // dataset.
                    var lstLogBackups = GetLogBackups(request);

                    if (lstLogBackups != null && lstLogBackups.Count > 0)
                    {
                        lstMigratableBackupFromOnDemandBackupMetadata.AddRange(lstLogBackups);
                    }

                    lstCosolidatedBackupGroups =
                        ConsolidateMigratableBackups(
                            lstMigratableBackupFromOnDemandBackupMetadata);
                    // Splitting happens after consolidation, so each log backup becomes a separate
                    // entry inside the group it was consolidated into.
                    BreakTransactionLogBackups(lstCosolidatedBackupGroups);
                    WriteBackupsToLog(lstCosolidatedBackupGroups);
                }

                // This is the last step of the try block. If an exception occurs earlier,
                // BackupGroups keeps the empty list it was created with.
                response.BackupGroups = lstCosolidatedBackupGroups;
            }
            catch (Exception exception)
            {
                SmSqlHelper.LogExceptionMessage(exception);
                SmSqlHelper.ReturnErrorResult(response.Result, "GetMigratableBackups failed", -1);
            }
            finally
            {
                SnapMgrHelper.LogManager.Log(SnapMgrContracts.eLogLevel.Info, "GetMigratableBackups Done");
                SnapMgrContracts.LogUtility.CloseJobFile(jid);
            }
            return response;
        }

        /// <summary>
        /// Moves each untagged backup under the first proposed dataset whose databases include all
        /// of the backup's own databases. The backup's protection group is replaced by a copy of
        /// that dataset with one policy appended. Backups with no matching dataset are returned
        /// unchanged. A null input returns null, and an empty input returns the same list.
        /// </summary>
        private List<SmMigratableBackup> AssociateDatasetAndPolicyForOnDemandBackps(List<SmMigratableBackup> listOfMigratableBackups, 
            List<SmProtectionGroup> lstProposedProtectionGroups, List<SmSqlDb> galdalorManagedDBList)
        {
            var lstReturnedMigratableBackups = new List<SmMigratableBackup>();

            if (listOfMigratableBackups == null)
                return null;
            if (listOfMigratableBackups.Count == 0)
                return listOfMigratableBackups;
            foreach (var sqlBackup in listOfMigratableBackups)
            {
                var orphanedDataset = sqlBackup.protectionGroup;

                SmPolicy onDemandPolicy = null;
                SmProtectionGroup protectionGroupWithOnDemandPolicy = null;

                var orphanedDatasetString = getStringDatasetFromProtectionGroup(orphanedDataset, galdalorManagedDBList);
                foreach (var proposedDataset in lstProposedProtectionGroups ?? new List<SmProtectionGroup>())
                {
                    var proposedDatasetString = getStringDatasetFromProtectionGroup(proposedDataset, galdalorManagedDBList);
                    // Wrapping the string in "$" lets DatasetIsSuperSetof test every entry as
                    // "$name$", including the first and the last entries.
                    proposedDatasetString = "$" + proposedDatasetString + "$";
                    if (DatasetIsSuperSetof(proposedDatasetString, orphanedDatasetString))
                    {
                        protectionGroupWithOnDemandPolicy = proposedDataset;
                        foreach (var policy in proposedDataset.Policies)
                        {
                            // Together with the next check, this selects the first policy of type
                            // Backup in list order, whatever its backup type. Each such policy's
                            // first app policy must be an SmSqlPolicy for the cast to succeed.
                            if (policy.PolicyType == SmPolicyType.Backup &&
                                ((SmSqlPolicy)policy.AppPolicies[0]).SmSqlBackupType == SmSqlBackupType.FullBackup)
                            {
                                onDemandPolicy = policy;
                                break;
                            }
                            if (policy.PolicyType == SmPolicyType.Backup &&
                                ((SmSqlPolicy)policy.AppPolicies[0]).SmSqlBackupType != SmSqlBackupType.FullBackup)
                            {
                                onDemandPolicy = policy;
                                break;
                            }

                        }
                        // The search stops at the first proposed dataset that contains the
                        // backup's dataset, even if that dataset has no backup policy.
                        break;
                    }
                }

                if (protectionGroupWithOnDemandPolicy == null)
                {
                    lstReturnedMigratableBackups.Add(sqlBackup);
                }
                else
                {
                    // The backup's own first policy is read before its group is replaced, and it
                    // is used when the matched dataset has no Backup policy. Policies must
                    // therefore hold at least one entry.
                    var proposedpolicy = sqlBackup.protectionGroup.Policies[0];
                    sqlBackup.protectionGroup = protectionGroupWithOnDemandPolicy.Copy();

                    if (onDemandPolicy == null)
                        sqlBackup.protectionGroup.Policies.Add(proposedpolicy);
                    else
                    {
                        sqlBackup.protectionGroup.Policies.Add(onDemandPolicy);

                    }
                    lstReturnedMigratableBackups.Add(sqlBackup);
                }
            }

            return lstReturnedMigratableBackups;
        }

        /// <summary>
        /// Returns true when every "$"-separated entry of the on-demand string appears as "$entry$"
        /// in the proposed string. For example, proposed "$I\A$I\B$" and on-demand "I\A" gives
        /// true, while on-demand "I\C" gives false. A proposed string shorter than the on-demand
        /// string returns false without splitting.
        /// </summary>
        private bool DatasetIsSuperSetof(string strProposedDataset, string strOnDemandDataset)
        {
            if (strOnDemandDataset == null || strProposedDataset == null)
                return false;
            if (strProposedDataset.Length < strOnDemandDataset.Length)
                return false;
            // An empty on-demand string splits into one empty entry, which matches only if the
            // proposed string contains "$$". That happens when the proposed dataset string was
            // itself empty.
            var lstOnDemandDbs = strOnDemandDataset.Split('$');

            foreach (var dbName in lstOnDemandDbs.ToList())
            {
                if (!strProposedDataset.Contains("$" + dbName + "$"))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// When cluster discovery found resources, a new response is built that lists the host
        /// resources first and then the cluster resources. Otherwise the combined field simply
        /// refers to the host response object. The host response must be non-null whenever cluster
        /// resources exist.
        /// </summary>
        private void GetHostAndClusterDiscoveryCombined()
        {
            if (_smDiscoverClusterResourcesResponse != null && _smDiscoverClusterResourcesResponse.Resources.Count > 0)
            {
                _smDiscoverClusterAndHstResourcesResponse = new SmDiscoverResourcesResponse();
                _smDiscoverClusterAndHstResourcesResponse.Resources = new List<SmResourceResult>();
                foreach (var hostResourceResult in _smDiscoverHostResourcesResponse.Resources)
                {
                    _smDiscoverClusterAndHstResourcesResponse.Resources.Add(hostResourceResult);
                }

                foreach (var smResourceResult in _smDiscoverClusterResourcesResponse.Resources)
                {
                    var resultToUse = new SmResourceResult();
                    resultToUse.OperationResults = new List<SmObjectOperationResult>();
                    foreach (var operationResult in smResourceResult.OperationResults)
                    {
                        // Any target type other than "SQL Availability Group" (compared
                        // case-insensitively) is rewritten to "SQL Instance". This changes the
                        // cluster response's own objects in place.
                        if (operationResult.Target.Type.ToLower() != "SQL Availability Group".ToLower())
                        {
                            operationResult.Target.Type = "SQL Instance";
                        }
                        resultToUse.OperationResults.Add(operationResult);
                    }
                    // resultToUse is used only to count operation results. A cluster resource with
                    // no operation results is left out, while one with results is added as the
                    // original smResourceResult.
                    if (resultToUse.OperationResults.Count > 0)
                    {
                        _smDiscoverClusterAndHstResourcesResponse.Resources.Add(smResourceResult);
                    }
                }
            }
            else
            {
                _smDiscoverClusterAndHstResourcesResponse = _smDiscoverHostResourcesResponse;
            }

        }

        /// <summary>
        /// Replaces each group's backup list with one entry per log backup. For example, backup "B"
        /// whose component holds log backups L1 and L2 becomes "B_" plus L1's DateCreated and "B_"
        /// plus L2's DateCreated, and "B" itself is dropped. The original backup is added once for
        /// each of its components that has no log backups.
        /// </summary>
        private void BreakTransactionLogBackups(List<SmMigratableBackupGroup> lstConsolidateMigratableBackups)
        {
            if (lstConsolidateMigratableBackups == null || lstConsolidateMigratableBackups.Count == 0)
                return;

            foreach (var migratableBackupGroup in lstConsolidateMigratableBackups)
            {
                var lstBackups = new List<SmBackup>();

                foreach (var smBackup in migratableBackupGroup.SmBackup)
                {
                    foreach (var backupComponenent in smBackup.BackupComponents)
                    {
                        var backupComponentLogBackups =
                            ((SmSqlBackupComponentInfo)backupComponenent).LogBackups;
                        if (backupComponentLogBackups != null && backupComponentLogBackups.Count > 0)
                        {
                            ((SmSqlBackupComponentInfo)backupComponenent).LogBackups = null;
                            foreach (var sqlBackupInfo in backupComponentLogBackups)
                            {
                                var cloneBackup = CloneSmbackup(smBackup);
                                ((SmSqlBackupComponentInfo) cloneBackup.BackupComponents[0]).LogBackups =
                                    new List<SmSqlBackupInfo>();
                                ((SmSqlBackupComponentInfo) cloneBackup.BackupComponents[0]).LogBackups.Add(
                                    sqlBackupInfo);
                                lstBackups.Add(cloneBackup);
                                // Each clone takes its start, backup and end times from its single
                                // log backup instead of the parent backup.
                                cloneBackup.Startime = sqlBackupInfo.StartTime;
                                cloneBackup.BackupTime = sqlBackupInfo.StartTime;
                                cloneBackup.Endtime = sqlBackupInfo.EndTime;
                                cloneBackup.BackupName = cloneBackup.BackupName + "_" + sqlBackupInfo.DateCreated;
                            }
                            continue;
                        }
                        lstBackups.Add(smBackup);
                    }
                }
                // A group is left untouched when nothing was collected for it, for example when
                // its backups have no components.
                if(lstBackups.Count > 0)
                    migratableBackupGroup.SmBackup = lstBackups;
            }
        }

        /// <summary>
        /// Copies the backup's top-level fields by assignment and builds a single SQL component.
        /// When the source has several components, each loop pass overwrites the same target, so
        /// the values of the last component are the ones kept. LogBackups and FullBackup start as
        /// null, and the caller fills in the log list.
        /// </summary>
        private SmBackup CloneSmbackup(SmBackup smBackup)
        {
            var cloneBackup = new SmBackup
                                  {
                                      Auth = smBackup.Auth,
                                      BackupId = smBackup.BackupId,
                                      BackupName = smBackup.BackupName,
                                      BackupType = smBackup.BackupType,
                                      BackupTime = smBackup.BackupTime,
                                      Endtime = smBackup.Endtime,
                                      JobId = smBackup.JobId,
                                      PolicyName = smBackup.PolicyName,
                                      ProtectionGroupName = smBackup.ProtectionGroupName,
                                      MetaObject = smBackup.MetaObject,
                                      Startime = smBackup.Startime,
                                      VerifyResultSummary = smBackup.VerifyResultSummary
                                  };
            cloneBackup.BackupComponents = new List<SmBackupComponentInfo>();
            var backupComponentInfoToUSe = new SmSqlBackupComponentInfo();
            cloneBackup.BackupComponents.Add(backupComponentInfoToUSe);

            foreach (var backupComponent in smBackup.BackupComponents)
            {
                backupComponentInfoToUSe.BackupVerifyResult = backupComponent.BackupVerifyResult;
                backupComponentInfoToUSe.ComponentObject = backupComponent.ComponentObject;
                backupComponentInfoToUSe.IsSecondary = backupComponent.IsSecondary;
                backupComponentInfoToUSe.MetaObject = backupComponent.MetaObject;
                backupComponentInfoToUSe.SmSnapshots = backupComponent.SmSnapshots;
                backupComponentInfoToUSe.LogBackups = null;
                backupComponentInfoToUSe.FullBackup = null;
            }

            return cloneBackup;
        }

        /// <summary>
        /// Writes each backup's name, type, host, databases and log backup files to the log. The
        /// list must not be null, every component must be an SmSqlBackupComponentInfo, and every
        /// ComponentObject must be an SmSqlDb, or the casts throw.
        /// </summary>
        private void WriteBackupsToLog(List<SmMigratableBackupGroup> lstConsolidateMigratableBackups)
        {
            SnapMgrHelper.LogManager.Log("******Logging Backup Information Start******");
            foreach (var sqlGroupBackup in lstConsolidateMigratableBackups)
            {
                if (sqlGroupBackup.SmBackup != null)
                {
                    foreach (var smBackup in sqlGroupBackup.SmBackup)
                    {
                        SnapMgrHelper.LogManager.Log(
                            SnapMgrContracts.eLogLevel.Info, "BackupName=" + smBackup.BackupName);
                        SnapMgrHelper.LogManager.Log(
                            SnapMgrContracts.eLogLevel.Info, "BackupType=" + smBackup.BackupType);
                        SnapMgrHelper.LogManager.Log(
                            SnapMgrContracts.eLogLevel.Info, "Hostname=" + smBackup.Host);
                        foreach (var backupComponent in smBackup.BackupComponents)
                        {
                            var sqlBackupComponent = (SmSqlBackupComponentInfo)backupComponent;
                            var db = (SmSqlDb)backupComponent.ComponentObject;
                            SnapMgrHelper.LogManager.Log(
                                SnapMgrContracts.eLogLevel.Info,
                                "DB Name=" + db.SQLInstance + "\\" + db.Name);
                            if (sqlBackupComponent.FullBackup != null)
                            {
                                SnapMgrHelper.LogManager.Log(
                                    SnapMgrContracts.eLogLevel.Info,
                                    "Full Backup Information is provided");
                            }
                            var lstLogBackups = sqlBackupComponent.LogBackups;
                            if (lstLogBackups != null && lstLogBackups.Count > 0)
                            {
                                SnapMgrHelper.LogManager.Log(
                                    SnapMgrContracts.eLogLevel.Info,
                                    "LogBackup Information is provided");
                                SnapMgrHelper.LogManager.Log(
                                    SnapMgrContracts.eLogLevel.Info, "Total Log Backups=" + lstLogBackups.Count);
                                foreach (var sqlBackup in lstLogBackups)
                                {
                                    SnapMgrHelper.LogManager.Log(
                                        SnapMgrContracts.eLogLevel.Info, "Name=" + sqlBackup.Name);

                                    if (sqlBackup.Path != null)
                                    {
                                        SnapMgrHelper.LogManager.Log(
                                            SnapMgrContracts.eLogLevel.Info, "File Path Name=" + sqlBackup.Path);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            SnapMgrHelper.LogManager.Log("******Logging Backup Information End******");
        }

        /// <summary>
        /// Collects log backups from two sources, using getListOfTRBFileNotCopied with false and
        /// then with true. Both sources share one generated log backup policy named after the local
        /// host, for example "SRV1-Mig-LogBackup".
        /// </summary>
        private List<SmMigratableBackup> GetLogBackups(SmMigrationRequest request)
        {
            var smAuth = request.UserOperationContext.User.Auth;
            var lstLogSmigratableBackup = new List<SmMigratableBackup>();
            var dicOfListOfLogBackups = getListOfTRBFileNotCopied(request, false);
            var dicOfListOfLogBackupsFromTRBLogs = getListOfTRBFileNotCopied(request, true);

            //now create sqlPolicy.
            var backupPolicyToUse = new SmSqlPolicy();
            SmPolicy policy = new SmBackupPolicy();
            policy.AppPolicies = new List<SmAppPolicy>();
            policy.AppPolicies.Add(backupPolicyToUse);
            // The name is built in two steps, and policy.Name is assigned only after the
            // "LogBackup" suffix is added, so the policy and its SQL app policy carry the same
            // name.
            backupPolicyToUse.Name = System.Net.Dns.GetHostName() + "-Mig-";

            policy.PolicyType = SmPolicyType.Backup;
            backupPolicyToUse.Name = backupPolicyToUse.Name + "LogBackup";
            backupPolicyToUse.SmSqlBackupType = SmSqlBackupType.LogBackup;
            backupPolicyToUse.CopyOnlyLogBackup = false;
            backupPolicyToUse.CopyOnlyBackup = false;
            policy.Name = backupPolicyToUse.Name;
            // The generated policy targets the primary replica, uses the preferred backup replica,
            // and accepts backup priorities from 1 to 100.
            backupPolicyToUse.AGReplicaType = SmSqlAgReplicaType.Primary;
            backupPolicyToUse.AGBackupType = SmSqlAGBackupType.UsePreferredBackupReplica;
            backupPolicyToUse.AGBackupPriorityMin = 1;
            backupPolicyToUse.AGBackupPriorityMax = 100;

            // Both calls get the same policy objects and the same output list, which is returned
            // with entries from the first source ahead of those from the second.
            GetAllLogBackups(dicOfListOfLogBackups, smAuth, policy, backupPolicyToUse, request, lstLogSmigratableBackup);
            GetAllLogBackups(dicOfListOfLogBackupsFromTRBLogs, smAuth, policy, backupPolicyToUse, request, lstLogSmigratableBackup);

            return lstLogSmigratableBackup;
        }

        #endregion
    }
}

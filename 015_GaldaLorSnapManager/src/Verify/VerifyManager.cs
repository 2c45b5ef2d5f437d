/*
 * Checks SQL Server database integrity with DBCC CHECKDB, either directly on live databases or on
 * copies built from backup clones. The backup path walks every component of every backup, builds a
 * suffixed target database on the clone instance, and hands it to AttachAndVerify. AttachAndVerify
 * restores the full backup on clustered instances or attaches the cloned files otherwise, then
 * runs DBCC with options from the verification policy. Results are written to each component's
 * BackupVerifyResult, while escaping errors mark the shared response result. Each constructor
 * fills only one request field, so live verification needs the resources-request constructor and
 * backup verification needs the backup-request one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceProcess;
using GaldaLor.SnapManager.Clone;
using GaldaLor.SnapManager.Restore;
using GaldaLor.SmSqlSMO;
using GaldaLor.SnapManager.SmSqlVdiCore;
using SMCoreContracts;

using SmSqlSMO;
using SnapMgrContracts;
using eLogLevel = SnapMgrContracts.eLogLevel;
using SnapMgrHelper;
using System.Collections.Specialized;

namespace GaldaLor.SnapManager.Verify
{
  public class VerifyManager
  {
    /// <summary>
    /// Set only by the backup-request constructor; ComputeDbccOptions, VerifyBackup and
    /// AttachAndVerify all read it.
    /// </summary>
    SMCoreContracts.SmVerifyBackupRequest Request;
    SMCoreContracts.SmVerifyResourcesRequest RequestLiveDB;
    /// <summary>
    /// This list is read by index: entry 1 (NOINDEX) is passed as the CHECKDB argument and the
    /// others feed the WITH clause, so reordering it changes the generated commands.
    /// </summary>
    List<string> dbccOptionLst = new List<string> { "ALL_ERRORMSGS", "NOINDEX", "NO_INFOMSGS", "PHYSICAL_ONLY", "TABLOCK" };

    public VerifyManager(SMCoreContracts.SmVerifyBackupRequest clonereq)
    {
      this.Request = clonereq;
    }

    public VerifyManager(SMCoreContracts.SmVerifyResourcesRequest req)
    {
      this.RequestLiveDB = req;
    }

    /// <summary>
    /// Do live DB verification on request.Resources by running DBCC CHECKDB on each database
    /// and adding the outcome to the response.
    /// </summary>
    /// <param name="resp"></param>
    public void VerifyBackupOnLiveDB(SMCoreContracts.SmVerifyResourcesResponse resp)
    {
      // Resources are handled in turn. A missing database target throws out of the loop and stops
      // the remaining resources, whereas SQL failures are caught per database.
      this.RequestLiveDB.Resources.ForEach(delegate(SmObjectOperationResult liveDB)
      {
        SmSqlDb sqldb = liveDB.Target as SmSqlDb;

        SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Starting LIVE DB verification of {0}", sqldb);

        if (sqldb == null)
        {
          throw new System.Exception("Source database is not specified...");
        }

        SmAuth auth = SmSqlHelper.GetSqlAccess(this.RequestLiveDB, sqldb);
        SmoDb sourceDb = new SmoDb(sqldb.SQLInstance, SmSqlHelper.SQL_QUERY_TIMEOUT, auth);
        SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Creating smo object for database {0}", sqldb.Name);

        try
        {
          // Verify that the login has sysadmin priv required for this operation
          if (!sourceDb.IsOwnerSysadmin())
            throw new Exception("Login [" + sourceDb.szOwner + "] is not a sysadmin. Sysadmin privileges are required for SmSql verification operation.");

          SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Calling MSSQL ExecuteQueryWithDataSetResults on [{0}]", sqldb.Name);

          // Runs DBCC CHECKDB ('name', NOINDEX) with no WITH clause, so the policy options play no
          // part in live verification.
          sourceDb.ExecuteQueryWithDataSetResults(string.Format("DBCC CHECKDB ('{0}', {1})", EscapeLiteral(sqldb.Name), this.dbccOptionLst[1]));

          // The only success signal is that the query raised no exception; the returned data set
          // is not inspected.
          resp.LiveVerifyResults.Add(new SmObjectOperationResult()
          {
            Target = sqldb,
            Result = new SMResult("", 0)//VERIFY OK
          });
        }
        catch (Exception e)
        {
          SmSqlHelper.LogExceptionMessage(e);
          // ReturnErrorResult writes the message onto the response-wide result, and that same
          // object is then attached as this database's result.
          SmSqlHelper.ReturnErrorResult(resp.Result, e.Message, -1);

          resp.LiveVerifyResults.Add(new SmObjectOperationResult()
          {
            Target = sqldb,
            Result = resp.Result
          });
        }

        SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Completed LIVE DB verification of [{0}]...", sqldb.Name);
      });
    }

    /// <summary>
    /// Builds the WITH clause of the DBCC command from the verification policy.
    /// Returns an empty string when no option is selected.
    /// </summary>
    public string ComputeDbccOptions()
    {
      // Each selected option is appended with a trailing separator that the final Trim removes.
      // Example: with AllErrMsg and PhyOnly set, "WITH ALL_ERRORMSGS, PHYSICAL_ONLY, " is trimmed
      // to "WITH ALL_ERRORMSGS, PHYSICAL_ONLY".
      string newOption = "WITH ";

      // The policy must be a SmVerificationPolicy, because the as-cast yields null otherwise and
      // the property access then throws.
      if ((this.Request.Policy as SmVerificationPolicy).DBCC_AllErrMsg)
      {
        newOption += this.dbccOptionLst[0] + ", ";
      }
      if ((this.Request.Policy as SmVerificationPolicy).DBCC_NoInfoMsg)
      {
        newOption += this.dbccOptionLst[2] + ", ";
      }
      if ((this.Request.Policy as SmVerificationPolicy).DBCC_PhyOnly)
      {
        newOption += this.dbccOptionLst[3] + ", ";
      }
      if ((this.Request.Policy as SmVerificationPolicy).DBCC_TabLock)
      {
        newOption += this.dbccOptionLst[4];
      }

      char[] charsToTrim = { ',', ' ' };
      // Trim strips only commas and spaces from both ends, so with nothing selected "WITH "
      // becomes "WITH", which the next check turns into an empty string.
      newOption = newOption.Trim(charsToTrim);
      /* always contains at least WITH covers no options include */
      if (newOption.Equals("WITH", StringComparison.Ordinal))
        newOption = "";

      return newOption;
    }

    public bool VerifyLogBackup(SMCoreContracts.SmSqlBackupComponentInfo bkCmpInfo, SmSqlDb smDb, SmAuth smAuth, out string errMsg)
    {
      SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Starting VerifyLogBackup");
      // Delegates entirely to SmoRestore on the database's own instance, and errMsg is whatever
      // that call reports.
      SmoRestore smoRest = new SmoRestore(smDb.SQLInstance, smAuth, SmSqlHelper.SQL_QUERY_TIMEOUT);
      return smoRest.VerifyLogBackup(bkCmpInfo, smDb, smAuth, out errMsg);
    }
    
    /// <summary>
    /// Here either we are handling single backupmat or multiple backupmat
    /// of any type i.e TNP or Clone.
    /// </summary>
    /// <param name="resp"></param>
    public void VerifyBackup(SmVerifyBackupResponse resp)
    {
      // The response shares the request's backup list, so verification results written onto
      // components are visible through resp.Backups.
      resp.Backups = this.Request.Backups;

      this.Request.Backups.ForEach(delegate(SmBackupInfo backup)
        {
          backup.PrimaryBackup.BackupComponents.ForEach(delegate(SmBackupComponentInfo bkupComponent)
          {
            SmSqlDb targetDb = null;
            try
            {
              // Defaults to NotVerified, so a component whose check throws before DBCC runs keeps
              // that state.
              bkupComponent.BackupVerifyResult = new SmVerificationResult(string.Empty, SmVerificatinResultEnum.NotVerified);
              SmSqlBackupComponentInfo smSqlBkupCompInfo = bkupComponent as SmSqlBackupComponentInfo;

              // fail the verify request if smSqlBkupCompInfo object or Clone is empty 
              if (this.Request.Clones == null || smSqlBkupCompInfo == null)
              {
                // A null Clones list or a non-SQL component fails only this component; the catch
                // below records it and the loop moves on.
                throw new ArgumentException("Invalid Arguments");
              }

              SmSqlDb smDb = smSqlBkupCompInfo.ComponentObject as SmSqlDb;
              if (smDb == null)
              {
                throw new ArgumentException("database not specified...");
              }
              
              SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, "verifying backup of database: [{0}\\{1}]", smDb.SQLInstance, smDb.Name);

              SmCloneConfiguration cloneConfig = this.Request.CloneConfiguration as SmCloneConfiguration;
              if (cloneConfig == null)
              {
                throw new Exception("SmCloneConfiguration not specified");
              }

              // The generated suffix is stored on the shared configuration, so every later
              // component in this request reuses it. Example: database Sales becomes
              // Sales__Clone__ followed by a new GUID.
              if (string.IsNullOrWhiteSpace(cloneConfig.Suffix))
              {
                cloneConfig.Suffix = "__Clone__" + System.Guid.NewGuid();
              }

              SmSqlCloneConfiguration sqlCloneConfig = cloneConfig.CloneConfigurationApplication as SmSqlCloneConfiguration;
              if (sqlCloneConfig == null || sqlCloneConfig.CloneToInstance == null)
              {
                throw new Exception("Clone To Instance not specified");
              }

              // Create database to attach
              targetDb = new SmSqlDb()
              {
                Name = smDb.Name + cloneConfig.Suffix,
                SQLInstance = sqlCloneConfig.CloneToInstance.Name,
                Auth = SmSqlHelper.GetSqlAccess(this.Request, sqlCloneConfig.CloneToInstance),//Default verification alway happens on DestinationServer
              };

              // AttachAndVerify writes attach and DBCC outcomes onto smSqlBkupCompInfo itself;
              // only the exceptions it lets escape reach the catch below.
              AttachAndVerify(smSqlBkupCompInfo, targetDb, sqlCloneConfig);
            }
            catch (Exception e)
            {
              SmSqlHelper.LogExceptionMessage(e);
              // Sets the response-wide result to -1 while later components still run, so a single
              // failure marks the whole response.
              resp.Result.Set(-1, SmSqlHelper.GetExceptionMessage(e));
            }

            // targetDb is non-null once its name and instance are built, even if the attach or
            // restore later failed, so cleanup runs in those cases too.
            if (targetDb != null)
            {
              SnapMgrHelper.LogManager.Log(eLogLevel.Info, "SmVerificationResult for database {0} is [{1}]", targetDb.Name, bkupComponent.BackupVerifyResult.VerificationResult);
              // detach mounted database - fire and forget
              SmoDb destDb = new SmoDb(targetDb.SQLInstance,targetDb.Auth);
              destDb.DetachOrDropDatabase(targetDb.Name);
            }
          });
        });
    }

    /// <summary>
    /// Method for AttachAndVerify
    /// i) Create a database out of it
    /// ii) Run DBCC (Database Console Command) on the target database
    /// </summary>
    /// <param name="smSqlBkupCompInfo"></param>
    /// <param name="targetDb"></param>
    /// <param name="sqlCloneConfig"></param>
    private void AttachAndVerify(SmSqlBackupComponentInfo smSqlBkupCompInfo, SmSqlDb targetDb, SmSqlCloneConfiguration sqlCloneConfig)
    {
      // Uses the first clone not flagged as a log backup, and the cloned file mapping comes from
      // it.
      SmClone clone = this.Request.Clones.FirstOrDefault(cl => !cl.IsLogBackup);
      // Check for proper Request parameters
      if (clone == null || clone.CloneComponents == null || clone.CloneComponents.CloneComponentMapping == null)
      {
        throw new Exception("storage clone details are not specified...");
      }

      SmSqlDb smDb = smSqlBkupCompInfo.ComponentObject as SmSqlDb;
      // Maps the component's snapshots to cloned data and log file paths; the resulting list is
      // passed to both the attach and the full restore.
      List<DbFileMap> dbFileMapList = CloneManager.GetTargetDbFiles(smSqlBkupCompInfo.SmSnapshots, smDb, clone.CloneComponents.CloneComponentMapping);
      if (!CloneManager.ValidateDBLogFileList(dbFileMapList, true))
      {
        throw new Exception("Failed to validate existence of cloned database\\log files during clone operation ...");
      }

      SmoDb targetDestDb = new SmoDb(targetDb.SQLInstance, SmSqlHelper.SQL_QUERY_TIMEOUT, targetDb.Auth);
      CloneManager.ValidateSqlVersion(smDb, targetDb, targetDestDb);

      // For Cluster based SQL Server databases, we will do a Full Restore and Recovery
      if (targetDestDb.IsClusteredSqlServer() )
      {
        // Do a full restore instead of attaching the cloned files
        SmSqlRestoreConfiguration sqlRestoreConfigFull = new SmSqlRestoreConfiguration()
        {
          RecoveryModel = SmSqlRecoveryModel.Operational,
          RetainReplicationSettings = false,
        };

        // Clear log backups so only the full backup is restored
        smSqlBkupCompInfo.LogBackups = null;

        // The restore runs with the target's credentials. LogBackups was cleared on the request's
        // own component object, so that change persists after this method returns.
        RestoreManager restoreManager = new RestoreManager() { SmAuth = targetDb.Auth };

        restoreManager.RestoreFullBackup(targetDb, smSqlBkupCompInfo, sqlRestoreConfigFull, dbFileMapList);

      }
      else
      {
        StringCollection fileCollection = new StringCollection();
        // Only the file paths are handed to the attach; the other details of the mapping are not
        // used here.
        fileCollection.AddRange(dbFileMapList.Select(file => file.FilePath).ToArray());

        bool isDbAttached = (targetDestDb.AttachDatabase(targetDb, fileCollection));

        if (!isDbAttached)
        {
          smSqlBkupCompInfo.BackupVerifyResult = new SmVerificationResult("Failed to attach database", SmVerificatinResultEnum.NotVerified);
          // Throws after recording the attach failure, so VerifyBackup's catch also marks the
          // response result and then detaches or drops the target.
          throw new Exception(targetDestDb.Result._message);
        }
      }

      // Check Integrity using DBCC
      try
      {
        SnapMgrHelper.LogManager.Log(eLogLevel.Verbose, "verifying on server: [{0}]", targetDb.SQLInstance);
        // Check with and without (WITH) options
        string dbccOption = ComputeDbccOptions();

        SnapMgrHelper.LogManager.Log(eLogLevel.Info, "Running DBCC command on database: [{0}]", targetDb.Name);

        // NOINDEX goes inside the CHECKDB parentheses and the policy options follow as a WITH
        // clause. Example: NoIndex plus TabLock on database Db gives "DBCC CHECKDB ('Db', NOINDEX)
        // WITH TABLOCK".
        if ((this.Request.Policy as SmVerificationPolicy).DBCC_NoIndex)
        { 
          targetDestDb.ExecuteQueryWithDataSetResults(string.Format("DBCC CHECKDB ('{0}', {1}) ", EscapeLiteral(targetDb.Name), this.dbccOptionLst[1]) + dbccOption);
        }
        else
        {
          targetDestDb.ExecuteQueryWithDataSetResults(string.Format("DBCC CHECKDB ('{0}') ", EscapeLiteral(targetDb.Name)) + dbccOption);
        }
        //Finally set result  
        smSqlBkupCompInfo.BackupVerifyResult = new SmVerificationResult(string.Empty, SmVerificatinResultEnum.Verified_OK);
      }
      catch (Exception e)
      {
        SmSqlHelper.LogExceptionMessage(e);
        // DBCC errors are not rethrown, so they mark only this component as Verified_Failed and
        // leave the response-wide result unchanged.
        smSqlBkupCompInfo.BackupVerifyResult = new SmVerificationResult(SmSqlHelper.GetExceptionMessage(e), SmVerificatinResultEnum.Verified_Failed);
      }
    }

    // Doubles single quotes so a database name can be used inside a T-SQL string literal
    private static string EscapeLiteral(string value)
    {
      // Example: O'Brien becomes O''Brien, and null is returned unchanged.
      return value == null ? null : value.Replace("'", "''");
    }

  }
}

/*
 * Discovers SQL Server instances and databases through an SMO Server connection and WMI service
 * queries, fills SmSqlDb and availability-group objects from what it finds, and takes databases
 * offline, online, detached, dropped or attached. The static entry points group requests by
 * instance and create one SmoDb per instance, and the instance methods then read Server.Databases
 * and Server.AvailabilityGroups. Availability-group selection runs GetAvailabilityGroupDbs, then
 * GetAllDbsFromDbReplicas, then CanDbsBeBackedUp, opening a separate SmoDb on each replica's
 * instance. Most failures are caught and logged. They are then reported as a false return,
 * IsSelectable = false, or an error SMResult, not rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using GaldaLor.SnapManager;
using SMCoreContracts;
using SnapManager.Rbac;
using SnapMgrHelper;
using SnapMgrContracts;
using System.Management;


namespace GaldaLor.SmSqlSMO
{
    /// <summary>
    /// Database-level operations built on SmoBase, whose Server, SmAuth, Result and query helpers
    /// are used throughout.
    /// </summary>
    public class SmoDb : SmoBase
    {
        /// <summary>
        /// Passes 0 as the query timeout to the base constructor.
        /// </summary>
        public SmoDb(string sqlInstance, SmAuth smAuth)
            : base(sqlInstance, smAuth, 0)
        {
        }

        /// <summary>
        /// Lets the caller choose the query timeout. The credentials are optional and default to
        /// null.
        /// </summary>
        public SmoDb(string sqlInstance, int queryTimeOut, SmAuth smAuth = null)
            : base(sqlInstance, smAuth, queryTimeOut)
        {
        }
  
        /// <summary>
        /// Builds a new SmoDb from an existing SmoBase through the base copy constructor.
        /// </summary>
        public SmoDb(SmoBase smo) : base(smo) {}

        /// <summary>
        /// Fills in every SmSqlDb in place, grouped by instance, so that each instance needs only
        /// one connection and one host lookup. A database that fails any check is only marked
        /// IsSelectable = false, so the call itself does not report failure.
        /// </summary>
        public static void ValidateDatabases(List<SmSqlDb> sqlDb, SmAuth reqSmAuth, Dictionary<string, string> logDirMapping)
        {

            // Groups the input by instance key. For example, databases on "H\A", "H\A" and "H\B"
            // give two groups, one with two databases and one with one.
            var smGroups = (from db in sqlDb
                            group db by db.SQLInstance
                            into g
                            select new KeyValue<string, IGrouping<string, SmSqlDb>>(g.Key, g));

            smGroups.ForEach(grp =>
            {
                // A group always has at least one member, so firstDb is not null here.
                var firstDb = grp.value.FirstOrDefault();
                // The first database's own credentials win when they carry a user name. Otherwise
                // the request-level credentials are used for the whole group.
                var smAuth = (firstDb.Auth != null && !string.IsNullOrEmpty(firstDb.Auth.UserName)) ? firstDb.Auth : reqSmAuth;

                var logDirectory = string.Empty;
                // The log-directory map is looked up by the name ExtractName derives from the
                // instance key, not by the raw key.
                var key = SmSqlHelper.ExtractName(grp.key, false);

                // When there is no map or no entry, logDirectory stays an empty string and is
                // still assigned to every database below.
                if (logDirMapping != null && logDirMapping.ContainsKey(key))
                {
                    logDirectory = logDirMapping[key];
                }

                else
                {
                    LogManager.Log(eLogLevel.Info, "could not find log directory for: [{0}]", key);
                }

                // One connection per group, reused for each database unless a database brings a
                // different user.
                var smo = new SmoDb(grp.key, smAuth);

                // The host FQDN is resolved once per group and passed to every GetSmSqlDatabase
                // call.
                var smsqlHost = SmSqlHelper.GetFQDN(smo.GetSmSqlHost());

                grp.value.ForEach(database =>
                {
                    try
                    {
                        // The user-name comparison ignores case. A database with a different user
                        // replaces smo, and that new connection stays in use for the later
                        // databases of the same group.
                        if (database.Auth != null && !string.IsNullOrEmpty(database.Auth.UserName) &&
                                !database.Auth.UserName.Equals(smAuth.UserName, StringComparison.CurrentCultureIgnoreCase))
                            smo = new SmoDb(grp.key, database.Auth);

                        // IsDatabaseOnline only tests that the name exists on the server. A
                        // missing database throws here and falls into the catch below.
                        if (!smo.IsDatabaseOnline(database.Name))
                            throw new Exception("database is not online");

                        // GetSmSqlDatabase wraps its body in its own try/catch, so most failures
                        // inside it are logged there and do not reach the catch below.
                        smo.GetSmSqlDatabase(database.Name, ref database, smsqlHost);

                        // Credentials are filled after the fetch because GetSmSqlDatabase does not
                        // set Auth.
                        if (database.Auth == null || string.IsNullOrEmpty(database.Auth.UserName))
                            database.Auth = smAuth;

                        database.LogDirectory = logDirectory;
                    }
                    catch (Exception exp)
                    {
                        SmSqlHelper.LogExceptionMessage(exp);
                        // Marks the database as not selectable and moves on to the next database
                        // in the group.
                        database.IsSelectable = false;
                    }
                });
            });
        }

        /// <summary>
        /// Method to check if MSSQL database is in Online state
        /// </summary>
        /// <param name="sqlDb"></param>
        /// <returns></returns>
        public bool IsDatabaseOnline(string sqlDb)
        {
            LogManager.Log(eLogLevel.Verbose, @"Checking if database [{0}] exists....", sqlDb);
            // Returns true when the name is present in the Databases collection. Status is not
            // consulted here, unlike IsDatabaseInOnlineState.
            return Server.Databases.Contains(sqlDb);
        }

        public bool IsSimpleRecoveryMode(string sqlDb)
        {
            // Reads RecoveryModel from the SMO database object for the given name.
            return Server.Databases[sqlDb].RecoveryModel == RecoveryModel.Simple;
        }

        /// <summary>
        /// Removes a database from the server by taking it offline, then detaching it, and dropping
        /// it only if the detach did not take effect. Returns true once these steps run without an
        /// exception escaping. The bool from DropDatabase is not used.
        /// </summary>
        public bool DetachOrDropDatabase(string sqlDb)
        {
            try
            {
                // A failed offline only logs a warning with the current status; the detach is
                // still attempted.
                var offlined = this.OfflineDatabase(sqlDb);
                if (offlined == false)
                {
                    LogManager.Log(eLogLevel.Warning, @"Database [{0}] is in [{1}] status, could not set to Offline ...",
                        sqlDb, Server.Databases[sqlDb].Status.ToString());
                }
                //It might take more time to detach, so checking whether detach is success or not, if not then try drop
                bool detached = this.DetachDatabase(sqlDb);
                if (detached == false)
                {
                    // Asks the server directly through db_id instead of the cached SMO collection.
                    // A database that disappeared after the detach attempt is then not dropped.
                    if (DbExistsWithoutRefresh(sqlDb))
                    {
                        this.DropDatabase(sqlDb);
                    }
                    else
                    {
                        LogManager.Log(eLogLevel.Verbose, @"Database is detached from sql server...");
                    }
                }
                return true;
            }
            catch(Exception e)
            {
                SmSqlHelper.LogExceptionMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Runs "select db_id('name') as dbId". db_id yields NULL for an unknown name, so the dbId
        /// value comes back null or empty and the method returns false.
        /// </summary>
        private bool DbExistsWithoutRefresh(string sqlDb)
        {
            //This function does not do any refresh of SQl Server database cache, so thats its much faster
            string result = null;
            //Logic: if there is no database with id, returns null, else returns database name
            string dbExistsCmd = string.Format("select db_id('{0}') as dbId", EscapeSqlLiteral(sqlDb));
            var rst = this.ExecuteQueryWithResults(dbExistsCmd);
            // When the key is absent, result stays null, which also counts as "does not exist".
            rst.TryGetValue("dbId", out result);
            return !(string.IsNullOrEmpty(result));
        }

        /// <summary>
        /// Doubles every single quote so the value fits inside a '...' T-SQL string literal. For
        /// example, O'Brien becomes O''Brien. A null value is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string EscapeSqlIdentifier(string value, string closingQuote)
        {
            // Doubles the given closing delimiter so the value fits inside a delimited identifier.
            // For example, with "]", the name a]b becomes a]]b and is written as [a]]b].
            return value == null ? null : value.Replace(closingQuote, closingQuote + closingQuote);
        }

        public bool IsDatabaseInOnlineState(string sqlDb)
        {
            // Checks the SMO Status value for the Normal flag through SMOHelper.IsStatusSet.
            return SMOHelper.IsStatusSet(Server.Databases[sqlDb].Status, DatabaseStatus.Normal);
        }

        public bool IsDatabaseInOfflineState(string sqlDb)
        {
            // Same check as IsDatabaseInOnlineState, but for the Offline flag.
            return SMOHelper.IsStatusSet(Server.Databases[sqlDb].Status, DatabaseStatus.Offline);
        }

        /// <summary>
        /// Returns true if the database ends up offline. It returns false when the database is in
        /// any state other than Normal or Offline, or when the ALTER fails.
        /// </summary>
        public bool OfflineDatabase(string sqlDb)
        {
            // Refresh the SQL Server databases collection
            Server.Databases[sqlDb].Refresh();

            // If the DB is already offline, return.
            if (IsDatabaseInOfflineState(sqlDb))
            {
                // SMO keeps property values cached, so the Refresh above is what makes this Status
                // read current.
                return true;
            }
            else if (IsDatabaseInOnlineState(sqlDb))
            {
                // If the DB is online, kill all the processes which are using the database
                try
                {
                    // Ends the sessions on the database first so that the ALTER below does not
                    // wait on them. Any error from this step is ignored.
                    Server.KillAllProcesses(sqlDb);
                }
                catch
                {
                    //We can safely ignore any exceptions in here, because we are just cleaning it up
                }

                try
                {
                    LogManager.Log(eLogLevel.Verbose, @"Database [{0}] is going to be Offline...", sqlDb);
                    //Database have an action for offline, but since we need the rollback immediate option we are going to use tsql to perform the action
                    string offlineDatabaseCmd = string.Format(@"ALTER DATABASE ""{0}"" SET OFFLINE WITH ROLLBACK IMMEDIATE",
                        EscapeSqlIdentifier(sqlDb, "\""));
                    // The name is written in double quotes, with embedded double quotes doubled by
                    // EscapeSqlIdentifier.
                    ExecuteSqlCommand(offlineDatabaseCmd);
                    return true;
                }
                catch (Exception ex)
                {
                    SmSqlHelper.LogExceptionMessage(ex);
                }
            }
            // Reached for states such as restoring or suspect, or after a logged ALTER failure.
            // Nothing is changed in the first case.
            return false;
        }

        /// <summary>
        /// No Refresh call comes before the state checks here. Returns true only if the database is
        /// already Normal or SetOnline succeeds from Offline. Any other state returns false.
        /// </summary>
        public bool OnlineDatabase(string sqlDb)
        {
            //Checking the current state if already in online state return success
            if (IsDatabaseInOnlineState(sqlDb))
            {
                return true;
            }

            if (IsDatabaseInOfflineState(sqlDb))
            {
                try
                {
                    LogManager.Log(eLogLevel.Verbose, @"Database [{0}] is going to be Online...", sqlDb);
                    // Uses SMO's own SetOnline action.
                    Server.Databases[sqlDb].SetOnline();
                    return true;
                }
                catch (Exception ex)
                {
                    SmSqlHelper.LogExceptionMessage(ex);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Detaches through SMO with updateStatistics set to false. Any exception is logged at Info
        /// level and turned into false, which lets DetachOrDropDatabase fall back to the db_id
        /// check and a drop.
        /// </summary>
        public bool DetachDatabase(string sqlDb)
        {
            try
            {
                LogManager.Log(eLogLevel.Verbose, @"Detaching database [{0}]...", sqlDb);
                Server.DetachDatabase(sqlDb, false);
                return true;
            }
            catch (System.Exception exp)
            {
                if (!(string.IsNullOrEmpty(exp.Message)))
                {
                    LogManager.Log(eLogLevel.Info, exp.Message + " This is an informational message only. No user action is required.");
                }
            }
            return false;
        }


        /// <summary>
        /// Reads the file's ACL, adds an Allow FullControl rule for the given account, and writes
        /// the ACL back. AttachDatabase uses it before retrying after an access-denied failure.
        /// </summary>
        public void UpdateAccess(string file, string user)
        {
            System.Security.AccessControl.FileSecurity sec = System.IO.File.GetAccessControl(file);

            sec.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(user, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
            System.IO.File.SetAccessControl(file, sec);
        }

        /// <summary>
        /// Attaches a database from its files and records the outcome in Result. Result is reset to
        /// a new SMResult on success and carries code -1 with the message on failure.
        /// </summary>
        public bool AttachDatabase(SmSqlDb sqlDb, StringCollection dbFileList = null)
        {
            // Set only when the first attach failed with access denied and the database carries
            // SQL-authentication credentials with a user name.
            bool setFileAccess = false;
            try
            {
                LogManager.Log(eLogLevel.Verbose, @"Attaching database: [{0}]", sqlDb.Name);
                // Without an explicit list, the files come from every filegroup's AppFiles
                // followed by every log file. SqlDbFileGroups and SqlDbLogFiles must be non-null,
                // or the exception ends in the failure branch below.
                if (dbFileList == null)
                {
                    dbFileList = new StringCollection();

                    sqlDb.SqlDbFileGroups.ForEach(fg =>
                    {
                        // Filegroups whose AppFiles is null add no paths.
                        if (fg.AppFiles != null) fg.AppFiles.ForEach(file =>
                        {
                            dbFileList.Add(file.Path);
                        });
                    });

                    sqlDb.SqlDbLogFiles.ForEach(file =>
                    {
                        dbFileList.Add(file.Path);
                    });
                }

                // SMO attaches the database under sqlDb.Name using the collected paths.
                Server.AttachDatabase(sqlDb.Name, dbFileList);
            }
            catch (Exception attachExp)
            {
                // Access denied is recognised either by the HResult constant or by the upper-cased
                // message containing the SQL_ERROR_ACCESS_DENIED constant.
                var exceptionMessage = SmSqlHelper.GetExceptionMessage(attachExp);

                LogManager.Log(eLogLevel.Error, exceptionMessage);

                LogManager.Log(eLogLevel.Verbose, "Failure HResult: " + attachExp.HResult);

                // If the restore was called by the web application, we must not impersonate the user, or we will receive
                // an access denied error since the web server identity has no rights on SQL Server. Hence we check if there
                // are specific Auth credentials given - if not, we do not impersonate
                if ((attachExp.HResult == SmSqlHelper.SQL_HRESULT_ACCESS_DENIED || exceptionMessage.ToUpper().Contains(SmSqlHelper.SQL_ERROR_ACCESS_DENIED)) &&
                    sqlDb.Auth != null && !string.IsNullOrWhiteSpace(sqlDb.Auth.UserName) && sqlDb.Auth.AuthMode == SmAuthMode.SQL)
                {
                    //Setting the File ACLs as NT Authority/System has the rights to detach and attach dbs
                    setFileAccess = true;
                }
                else
                {
                    // Reached for any failure that is not access denied, or when the database has
                    // no SQL-authentication user name.
                    Result.Set(-1, exceptionMessage);
                    return false;
                }
            }
            //if access denied exception occurred, try to update file permissions
            if (setFileAccess)
            {
                // Makes exactly one retry, using the same file list as the first attempt.
                LogManager.Log(eLogLevel.Verbose, "Setting file permissions and trying to attach again...");

                // If we get Access Denied connecting to the SQL Server, fix the permissions on the file system...
                try
                {
                    //Setting the File ACLs as NT Authority/System has the rights to detach and attach dbs
                    foreach (string file in dbFileList)
                    {
                        // Every file in the list is granted to the database's SQL user name before
                        // the retry.
                        UpdateAccess(file, sqlDb.Auth.UserName);
                    }
                    // and retry the attach operation...
                    Server.AttachDatabase(sqlDb.Name, dbFileList);
                }
                catch (Exception attachExp)
                {
                    // A second failure, whether in the ACL update or in the attach, is written
                    // into Result with code -1.
                    SmSqlHelper.ReturnErrorResult(Result, SmSqlHelper.GetExceptionMessage(attachExp), -1);
                    return false;
                }
            }
            // We attached with success, so reset the result
            Result = new SMResult();
            // Replaces Result, so any error left by an earlier call on this object is cleared.
            return true;
        }

        /// <summary>
        /// Ends the sessions on the database, ignoring errors, then drops it with SMO KillDatabase.
        /// Returns false only when KillDatabase throws.
        /// </summary>
        public bool DropDatabase(string sqlDb)
        {
            LogManager.Log(eLogLevel.Warning, "Dropping the database...");
            try
            {
                Server.KillAllProcesses(sqlDb);
            }
            catch
            {
                //We can safely ignore any exceptions in here, because we are just cleaning it up
            }

            try
            {
                Server.KillDatabase(sqlDb);
            }
            catch(Exception exp)
            {
                SmSqlHelper.LogExceptionMessage(exp);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lists every database on the connected server as an SmSqlDb, with file details. Each
        /// entry gets this connection's credentials and the given log directory.
        /// </summary>
        public List<SmSqlDb> EnumerateDatabases(string hostName, string logDirectory)
        {
            List<SmSqlDb> sqlDbs = new List<SmSqlDb>();            

            // SetDefaultInitFields limits which properties SMO loads when it fills these
            // collections. AvailabilityGroupName is requested only when the major version is at
            // least the VERSION_SQL_SERVER_2012 constant.
            if (Server.VersionMajor >= SmSqlHelper.VERSION_SQL_SERVER_2012)
            {
                Server.SetDefaultInitFields(typeof(Database), "Name", "RecoveryModel", "IsSystemObject", "DatabaseGuid", "Status", "AvailabilityGroupName");
            }
            else
            {
                Server.SetDefaultInitFields(typeof(Database), "Name", "RecoveryModel", "IsSystemObject", "DatabaseGuid", "Status");
            }
            // The same narrowing applies to log files, filegroups and data files, which
            // GetSmSqlDatabase reads next.
            Server.SetDefaultInitFields(typeof(LogFile), "Name", "FileName");
            Server.SetDefaultInitFields(typeof(FileGroup), "Name");
            Server.SetDefaultInitFields(typeof(DataFile), "Name", "FileName");

            foreach (Database db in Server.Databases)
            {
                try
                {
                    SmSqlDb sqlDb = null;
                    // Passing a fresh null sqlDb lets GetSmSqlDatabase create it. ExcludeFiles is
                    // false, so file details are loaded.
                    GetSmSqlDatabase(db.Name, ref sqlDb, hostName, false);
                    // Entries without a Name, Id or Host are skipped. Host comes only from the
                    // hostName argument.
                    if (sqlDb == null || (string.IsNullOrWhiteSpace(sqlDb.Name) || string.IsNullOrWhiteSpace(sqlDb.Id) || string.IsNullOrWhiteSpace(sqlDb.Host)))
                    {
                        //After doing an attach of a database the sqlDb might be null
                        continue;
                    }

                    sqlDb.Auth = this.SmAuth;
                    sqlDb.LogDirectory = logDirectory;
                    sqlDbs.Add(sqlDb);
                }
                catch (Exception e)
                {
                    // A failing database is logged and skipped, and the loop continues with the
                    // rest.
                    SmSqlHelper.LogExceptionMessage(e);
                }
            }

            return sqlDbs;
        }

        /// <summary>
        /// Get all the SqlInstances on a host
        /// </summary>
        /// <param name="hostFQDN"></param>
        /// <param name="smAuth"></param>
        /// <param name="appInstances">This list is used to populate the Instance list of Sagent Inventory data.</param>
        /// <param name="fciInstances">This list is used to check whether the instance discovered is a FCI or not</param>
        /// <returns></returns>
        public static SMResult EnumerateAllSqlInstances(string hostFQDN, SmAuth smAuth, List<SmSQLServerInstance> appInstances, List<SmSQLServerInstance> fciInstances = null)
        {
            // Queries WMI for services with the SQL Server display name and adds one
            // SmSQLServerInstance per service to appInstances. Instances matching fciInstances are
            // left out. The result carries an error if any single service failed, even when others
            // were added.
            SMResult rslt = new SMResult();

            LogUtility.WriteLog(eLogLevel.Verbose, "Start : " + MethodBase.GetCurrentMethod().Name);

            try
            {
                // HostNameFromFqdn may yield null, which selects the parameterless CIMV2Wrapper
                // constructor. smAuth is dereferenced here, so a null value ends in the outer
                // catch.
                string hostName = SmSqlHelper.HostNameFromFqdn(hostFQDN);
                CIMV2Wrapper cim = hostName == null ? new CIMV2Wrapper() : new CIMV2Wrapper(hostName);
                ManagementObjectCollection mgColl = cim.GetServicesOfDisplayNameUsingCredentails(SmSqlHelper.SQLSRVDISPLAYNAME, smAuth.UserName, smAuth.Passpharse);

                foreach (ManagementObject mgObj in mgColl)
                {
                    try
                    {
                        string dispName = string.Empty;
                        string serviceState = string.Empty;
                        GetSqlServiceDetails(mgObj, out dispName, out serviceState);

                        // The instance name is the text strictly between the '(' and ')'
                        // positions: the +1 skips '(' and the length stops before ')'.
                        int startIndex = dispName.FindIndex('(') + 1;
                        int length = dispName.FindIndex(')') - startIndex;
                        dispName = dispName.Substring(startIndex, length);

                        // Failover-cluster instances listed in fciInstances are skipped so that
                        // they are not reported as standalone instances.
                        if (SmSqlHelper.CheckForFciInstance(dispName, fciInstances))
                        {
                            continue;
                        }

                        var instance = new SmSQLServerInstance()
                        {
                            Host = hostFQDN
                        };

                        // Id repeats the full instance name. Owner holds the short host name,
                        // while Host keeps the FQDN passed in.
                        instance.Name = SmSqlHelper.GetFullSqlInstanceName(hostName, dispName);
                        instance.Type = "SQL Instance";
                        instance.Id = instance.Name;
                        instance.ServiceState = serviceState;
                        instance.Owner = hostName;
                        LogManager.Log(eLogLevel.Verbose, "Discovering SQL Server instance [{0}]...", instance.Name);

                        // A stopped or state-less instance is still added, with only a warning.
                        // Callers such as ValidateSqlInstances filter by state themselves.
                        if (string.IsNullOrEmpty(instance.ServiceState) ||
                            !instance.ServiceState.Equals(SmSqlHelper.SERVICERUNNING, StringComparison.CurrentCultureIgnoreCase))
                        {
                            LogManager.Log(eLogLevel.Warning, "SQL Server [{0}] is not Running...", instance.Name);
                        }

                        appInstances.Add(instance);
                    }
                    catch (Exception exp)
                    {
                        // One bad service marks rslt with -1 but does not stop discovery of the
                        // other services.
                        SmSqlHelper.LogExceptionMessage(exp);
                        SmSqlHelper.ReturnErrorResult(rslt, "Failed to discover a SQL Server instance...", -1);
                        continue;
                    }
                }

                LogUtility.WriteLog(eLogLevel.Verbose, "End : " + MethodBase.GetCurrentMethod().Name);

                // everything went well
                return rslt;
            }
            catch (Exception exp)
            {
                // Reached when the WMI query itself fails. No instances are added, and an error
                // result is returned.
                SmSqlHelper.LogExceptionMessage(exp);
                return SmSqlHelper.ReturnErrorResult(rslt, "Failed to discover SQL Server instances...", -1);
            }
        }

        /// <summary>
        /// Validates if instance exists on the host
        /// </summary>
        /// <param name="hostFQDN"></param>
        /// <param name="smAuth"></param>
        /// <param name="sqlInstances"></param>
        /// <returns></returns>
        public static SMResult ValidateSqlInstances(string hostFQDN, SmAuth smAuth, List<string> sqlInstances)
        {
            // Succeeds only if every requested name matches, ignoring case, an installed instance
            // whose service is running. The first miss stops the check.
            SMResult rslt = new SMResult();

            try
            {
                // The SMResult from discovery is ignored. Only the instances it managed to add are
                // compared.
                List<SmSQLServerInstance> installedInstances = new List<SmSQLServerInstance>();
                //Get All installed instances
                EnumerateAllSqlInstances(hostFQDN, smAuth, installedInstances);

                // Both the name and the service state are compared against SERVICERUNNING,
                // ignoring case.
                Func<string, List<SmSQLServerInstance>, SmSQLServerInstance> FindRunningInstance = (inst, insts) =>
                {
                    return insts.Find(i1 => i1.Name.Equals(inst, StringComparison.CurrentCultureIgnoreCase) && i1.ServiceState.Equals(SmSqlHelper.SERVICERUNNING, StringComparison.CurrentCultureIgnoreCase));
                };

                sqlInstances.ForEach(inst =>
                {
                    var instance = FindRunningInstance(inst, installedInstances);
                    if (instance == null)
                    {
                        // The catch builds the error text from this exception's Message.
                        throw new InvalidArgumentException(inst);
                    }
                });

                // everything went well
                return rslt;
            }
            catch (Exception exp)
            {
                SmSqlHelper.ReturnErrorResult(rslt, "Sql Server instance [" + exp.Message + "] is not found or not in Running state...", -1);
                return rslt;
            }
        }

        public static SMResult ValidateOneSqlInstance(string sqlInstance, ManagementObjectCollection mgmtCollection)
        {
            // The first service whose extracted instance name matches decides the outcome. When it
            // runs, rslt is returned untouched. These paths set only _message and never an error
            // code, so callers must inspect the message.
            SMResult rslt = new SMResult();
            string exactDispName = string.Empty;
            string serviceState = string.Empty;

            foreach (ManagementObject mgObj in mgmtCollection)
            {
                GetSqlServiceDetails(mgObj, out exactDispName, out serviceState);

                // Both sides go through extraction: the service display name by
                // ExtractInstanceNameFromResourceName, and the requested name by ExtractName with
                // true.
                string regdInsName = SmSqlHelper.ExtractInstanceNameFromResourceName(exactDispName);
                string instName = SmSqlHelper.ExtractName(sqlInstance, true);
                if (regdInsName.Equals(instName, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (serviceState.Equals(SmSqlHelper.SERVICERUNNING,StringComparison.CurrentCultureIgnoreCase))
                        return rslt;
                    else
                    {
                        rslt._message = "The SQL Instance " + instName + " is in " + serviceState + " state";
                        return rslt;
                    }
                }
            }
            // No service matched. The message names the local machine from Dns.GetHostName.
            rslt._message = "The instance is not found in the current node " + Dns.GetHostName();
            return rslt;
        }

        public static void GetSqlServiceDetails(ManagementObject mgObj, out string dispName, out string serviceState)
        {
            // Reads the WMI DisplayName and State properties as strings. A null Value would throw
            // from ToString.
            dispName = mgObj.Properties["DisplayName"].Value.ToString();
            serviceState = mgObj.Properties["State"].Value.ToString();
        }

        /// <summary>
        /// Fills Replicas for each listed availability group that has none yet and exists on this
        /// server. Groups that already have replicas are left as they are, so repeated calls do not
        /// duplicate entries.
        /// </summary>
        public void w_EnumerateAGsOfInstance(List<SmSqlAvailabilityGroup> aGs, string clusterName, Dictionary<string, SmSQLServerInstance> d_InstanceObject)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Start : " + MethodBase.GetCurrentMethod().Name);

            aGs.ForEach(Ag =>
            {
                if (Ag.Replicas.Count == 0)
                {
                    if (Server.AvailabilityGroups.Contains(Ag.Name))
                    {
                        var sqlAg = Server.AvailabilityGroups[Ag.Name];
                        foreach (AvailabilityReplica sqlReplica in sqlAg.AvailabilityReplicas)
                        {
                            //To store Replica as SmsqlInstance objects
                            var Replica = new SmSqlAvailabilityGroupReplica();
                            Replica.BackupPriority = sqlReplica.BackupPriority;
                            // Only SynchronousCommit maps to Synchronous and only Automatic maps
                            // to Automatic. Every other SMO value becomes Asynchronous or Manual.
                            Replica.AvailabilityMode = sqlReplica.AvailabilityMode == AvailabilityReplicaAvailabilityMode.SynchronousCommit ? SmEnumAgAvailabilityMode.Synchronous : SmEnumAgAvailabilityMode.Asynchronous;
                            Replica.FailoverMode = sqlReplica.FailoverMode == AvailabilityReplicaFailoverMode.Automatic ? SmEnumAgFailoverMode.Automatic : SmEnumAgFailoverMode.Manual;
                            Replica.ReadableSecondary = SMOHelper.Get_SmSqlAg_ReadableSecondary(sqlReplica.ConnectionModeInSecondaryRole);
                            Replica.Type = "SQL Availability Group Replica";
                            Replica.Name = sqlReplica.Name;
                            // The shared dictionary makes replicas on the same instance, even
                            // across groups, point to one SmSQLServerInstance object.
                            Replica.Instance = buildSqlInstance(sqlReplica, clusterName, d_InstanceObject);
                            Ag.Replicas.Add(Replica);
                        }
                    }
                }
            });
            LogUtility.WriteLog(eLogLevel.Verbose, "End : " + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns the cached instance for the replica name if one exists. Otherwise it builds the
        /// instance from the replica's join and connection state and caches it in d_Instance.
        /// </summary>
        public SmSQLServerInstance buildSqlInstance(AvailabilityReplica sqlReplica, string clusterName, Dictionary<string, SmSQLServerInstance> d_Instance)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Start " + MethodBase.GetCurrentMethod().Name);
            SmSQLServerInstance Replica;
            // On a miss, TryGetValue leaves Replica null, which leads to a new object being built
            // below.
            d_Instance.TryGetValue(sqlReplica.Name, out Replica);
            if (Replica != null)
                return Replica;

            Replica = new SmSQLServerInstance();
            Replica.Name = sqlReplica.Name;

            // A replica joined as a failover cluster instance takes clusterName as Host when one
            // is given. A replica joined standalone takes the host parsed from its endpoint URL.
            // Other join states leave Host and IsClustered unset.
            if (sqlReplica.JoinState.ToString().Equals(SmSqlHelper.JOINEDFAILOVERCLUSTERINSTANCE, StringComparison.CurrentCultureIgnoreCase))
            {
                Replica.IsClustered = true;
                if (clusterName != null)
                    Replica.Host = clusterName;
            }
            else if (sqlReplica.JoinState.ToString().Equals(SmSqlHelper.JOINEDSTANDALONEINSTANCE, StringComparison.CurrentCultureIgnoreCase))
            {
                Replica.IsClustered = false;
                Replica.Host = SmSqlHelper.GetFQDNfromEndPointUrl(sqlReplica.EndpointUrl.ToString());
            }
            Replica.Id = Replica.Name;
            // Only a "Disconnected" connection state counts as stopped. Every other state is
            // reported as running.
            if (sqlReplica.ConnectionState.ToString().Equals("Disconnected"))
            {
                Replica.ServiceState = "Stopped";
            }
            else
            {
                Replica.ServiceState = SmSqlHelper.SERVICERUNNING;
            }
            // Add is safe here because the lookup above has just missed for this name.
            d_Instance.Add(Replica.Name, Replica);
            LogUtility.WriteLog(eLogLevel.Verbose, "End " + MethodBase.GetCurrentMethod().Name);
            return Replica;
        }

        /// <summary>
        /// Collects the databases to back up from an availability group, one server at a time.
        /// Under UsePreferredBackupReplica, the first server that yields any database wins. Under
        /// other policies, the lists from all servers are concatenated. For example, with servers A
        /// and B both holding X and Y, the preferred policy returns A's list if A is preferred for
        /// X, and otherwise B's list.
        /// </summary>
        public List<SmSqlDb> GetAvailabilityGroupDbs(SmSqlAvailabilityGroup Ag, SmSqlPolicy sqlPolicy, SmAuth Auth)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Start " + MethodBase.GetCurrentMethod().Name);
            var sqlAg = Server.AvailabilityGroups[Ag.Name];
            
            // Maps each replica name to SERVICESTOPPED when its connection state is "Disconnected"
            // and to SERVICERUNNING otherwise. GetAllDbsFromDbReplicas uses this map to skip whole
            // servers.
            Dictionary<string, string> d_InstVsState = new Dictionary<string, string>();
            foreach (AvailabilityReplica sqlReplica in sqlAg.AvailabilityReplicas)
            {
                LogUtility.WriteLog(eLogLevel.Verbose, MethodBase.GetCurrentMethod().Name + "Sql Instance Name : {0}, Service state {1}", sqlReplica.Name.ToString(), sqlReplica.ConnectionState.ToString());

                if (sqlReplica.ConnectionState.ToString().Equals("Disconnected"))
                {
                    d_InstVsState.Add(sqlReplica.Name, SmSqlHelper.SERVICESTOPPED);
                }
                else
                {
                    d_InstVsState.Add(sqlReplica.Name, SmSqlHelper.SERVICERUNNING);
                }
            }
            //Get list of all the DbReplicas into a list
            List<DatabaseReplicaState> l_dbReplicas = new List<DatabaseReplicaState>();
            // The SMO collection is copied into a list so that LINQ can group it by replica server
            // name.
            foreach (DatabaseReplicaState dbreplica in sqlAg.DatabaseReplicaStates)
            {
                l_dbReplicas.Add(dbreplica);
            }
            //Group DbReplicas based on Replica Server Name
            var Replicas = (from Dbreplica in l_dbReplicas
                            group Dbreplica by Dbreplica.AvailabilityReplicaServerName
                            into g
                            select new KeyValue<String, IGrouping<string, DatabaseReplicaState>>(g.Key, g));
            List<SmSqlDb> completeDatabaseList = new List<SmSqlDb>();

            List<SmSqlDb> dblist = new List<SmSqlDb>();
            //Prepare the Dblist for each Replica Server
            foreach (var Replica in Replicas)
            {
                LogUtility.WriteLog(eLogLevel.Verbose, MethodBase.GetCurrentMethod().Name + ":: Replica Server Name : " + Replica.key.ToString());
                // Each call sees only the database replicas hosted on one server.
                dblist = GetAllDbsFromDbReplicas(Replica.value, d_InstVsState, sqlPolicy, sqlAg.AvailabilityReplicas, Auth);
                //Is Preferred hook is failed for one of the Database, then skip next databases 
                if ((dblist.Count > 0) && (sqlPolicy.AGBackupType == SmSqlAGBackupType.UsePreferredBackupReplica))
                    return dblist;
                else
                {
                    // Non-preferred policies, or an empty list under the preferred policy, add to
                    // the combined result and move on to the next server.
                    dblist.ForEach(db => { completeDatabaseList.Add(db); });
                }
            }
            LogUtility.WriteLog(eLogLevel.Verbose, "End " + MethodBase.GetCurrentMethod().Name);
            return completeDatabaseList;
        }

        /// <summary>
        /// Turns one server's database replicas into SmSqlDb entries. The first replica alone
        /// decides whether the server qualifies. Every break happens before any entry is added, so
        /// the result is either empty or holds every database of the group.
        /// </summary>
        public List<SmSqlDb> GetAllDbsFromDbReplicas(IEnumerable<DatabaseReplicaState> dbreplicas, Dictionary<string, string> InstanceVsState, SmSqlPolicy sqlPolicy, AvailabilityReplicaCollection sqlReplicas, SmAuth Auth)
        {
            LogUtility.WriteLog(eLogLevel.Verbose,"Start" + MethodBase.GetCurrentMethod().Name);
            List<SmSqlDb> dblist = new List<SmSqlDb>();
            Boolean flag = false;
            Boolean IsSecondary = false;

            string Sqlinst = string.Empty;
            String Primary;
            foreach (DatabaseReplicaState dbreplica in dbreplicas)
            {
                // The instance name is the text of dbreplica.ToString() before its '/' position.
                Sqlinst = dbreplica.ToString().Substring(0, dbreplica.ToString().FindIndex('/'));
                Primary = dbreplica.Parent.PrimaryReplicaServerName;
                // The comparison ignores case. IsSecondary is recorded on every entry this loop
                // adds.
                IsSecondary = !Primary.Equals(Sqlinst, StringComparison.CurrentCultureIgnoreCase);



                // flag is false only on the first replica of the group, so the checks below run
                // once per server.
                if (!flag)                            // To store only the first DB in a group
                {
                    string status = string.Empty;
                    InstanceVsState.TryGetValue(Sqlinst, out status);

                    // A server whose replica is not recorded as running contributes nothing.
                    if (!status.Equals(SmSqlHelper.SERVICERUNNING))      //Skip the Entire group is Service is not running on that node
                        break;

                    // A separate connection to this replica's instance, used only for the
                    // preferred-replica query.
                    SmoDb smo = new SmoDb(Sqlinst, Auth);

                    if (sqlPolicy.AGBackupType == SmSqlAGBackupType.UsePreferredBackupReplica)
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, MethodBase.GetCurrentMethod().Name + ": Sql Instance Name: " + Sqlinst + " Sql Policy : " + sqlPolicy.AGBackupType.ToString());
                        // Under the preferred policy, only the group's first database is asked
                        // about, and its answer stands for all of them.
                        if (CanDbsBeBackedUp(smo, dbreplica.AvailabilityDatabaseName.ToString()) == false)
                        {
                            break;
                        }
                    }
                    else if (sqlPolicy.AGBackupType == SmSqlAGBackupType.UseSpecifiedBackupReplica)
                    {
                        LogUtility.WriteLog(eLogLevel.Verbose, MethodBase.GetCurrentMethod().Name + ": Sql Instance Name: " + Sqlinst + " Sql Policy : " + sqlPolicy.AGBackupType.ToString() + " Sql Replica Type : " + sqlPolicy.AGReplicaType.ToString());

                        // Under the specified policy with type Primary, only the primary server
                        // qualifies.
                        if (sqlPolicy.AGReplicaType == SmSqlAgReplicaType.Primary)
                        {
                            if (!Primary.Equals(Sqlinst, StringComparison.CurrentCultureIgnoreCase))
                            {
                                break;
                            }
                        }
                        else
                        {
                            bool Break1 = false;
                            foreach (AvailabilityReplica sqlReplica in sqlReplicas)
                            {
                                if (Sqlinst.Equals(sqlReplica.Name, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // For All, the primary is skipped. For All on a secondary, and
                                    // for Secondary, the replica's BackupPriority must lie within
                                    // [AGBackupPriorityMin, AGBackupPriorityMax], ends included.
                                    // For example, with a range of 10 to 50, a priority of 30
                                    // keeps the server and 60 skips it.
                                    if (((sqlPolicy.AGReplicaType == SmSqlAgReplicaType.All) && !Primary.Equals(Sqlinst, StringComparison.CurrentCultureIgnoreCase))
                                        || (sqlPolicy.AGReplicaType == SmSqlAgReplicaType.Secondary))
                                    {
                                        // continue keeps scanning the other replicas, which do not
                                        // match this name. Only an out-of-range priority sets
                                        // Break1.
                                        if ((sqlPolicy.AGBackupPriorityMin <= sqlReplica.BackupPriority) && (sqlPolicy.AGBackupPriorityMax >= sqlReplica.BackupPriority))
                                            continue;
                                        else
                                        {
                                            LogUtility.WriteLog(eLogLevel.Info, "The Replica : " + sqlReplica.Name + " with priority : " + sqlReplica.BackupPriority + " is not in the range of Availability Group backup policy priority settings");
                                            Break1 = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        LogUtility.WriteLog(eLogLevel.Info, "SQL Availability Group preferred replica type is : " + sqlPolicy.AGReplicaType.ToString() + " hence skip the Primary replica server : " + Primary);
                                        Break1 = true;
                                        break;
                                    }
                                }
                            }
                            // Break1 carries the inner loop's rejection out, so the outer loop can
                            // stop before adding anything.
                            if (Break1)
                            {
                                break;
                            }
                        }
                    }
                    // Policies other than preferred and specified pass with only the running check
                    // applied.
                    flag = true;    // we are storing only the first DB in a group

                }
                LogUtility.WriteLog(eLogLevel.Verbose, MethodBase.GetCurrentMethod().Name + ": Sql Instance Name: " + Sqlinst + " Database name :" + dbreplica.AvailabilityDatabaseName);

                // Each entry carries the instance, the database name, the given credentials and
                // the secondary flag. Host and files are not filled here.
                SmSqlDb sqlDb = new SmSqlDb();
                sqlDb.SQLInstance = Sqlinst;
                sqlDb.Name = dbreplica.AvailabilityDatabaseName;
                sqlDb.Auth = Auth;
                sqlDb.IsSecondary = IsSecondary;
                dblist.Add(sqlDb);
            }


            LogUtility.WriteLog(eLogLevel.Verbose, "End " + MethodBase.GetCurrentMethod().Name);
            return dblist;
        }
 
        /// <summary>
        /// Runs sys.fn_hadr_backup_is_preferred_replica for the database on the given replica's
        /// connection and returns true only if the single value reads "True", ignoring case.
        /// </summary>
        private Boolean CanDbsBeBackedUp(SmoDb InstanceConnection, String DbName)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, MethodBase.GetCurrentMethod().Name);

            string result = string.Empty;
            Dictionary<string, string> cloneList = new Dictionary<string, string>();
            string isPreferred = string.Format("SELECT sys.fn_hadr_backup_is_preferred_replica ( '{0}' )", EscapeSqlLiteral(DbName));
            cloneList = InstanceConnection.ExecuteQueryWithResults(isPreferred);
            // The result column has no name, so its value is read under the key "Column1".
            cloneList.TryGetValue("Column1", out result);

            if (!result.Equals("True", StringComparison.CurrentCultureIgnoreCase))
                return false;

            return true;
        }

        /// <summary>
        /// Touches Server.Version. Any exception from that access is reported as not connected and
        /// logged at Error level.
        /// </summary>
        public Boolean IsConnected()
        {
            LogUtility.WriteLog(eLogLevel.Verbose, "Start" + MethodBase.GetCurrentMethod().Name);
            try
            {
                var version = Server.Version;
                LogUtility.WriteLog(eLogLevel.Verbose, "The SQL Instance is in running state");
                return true;
            }
            catch (Exception exp)
            {
                LogUtility.WriteLog(eLogLevel.Error, "The SQL Instance is in stopped state or " + exp.Message);
                return false;
            }
            finally
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "End " + MethodBase.GetCurrentMethod().Name);    
            }
        }

        public Boolean IsPartOfAg(string AgName)
        {
            LogUtility.WriteLog(eLogLevel.Verbose, MethodBase.GetCurrentMethod().Name);
            var Ag = Server.AvailabilityGroups[AgName];

            // False when no group of that name is found or when the group has no replicas.
            if (Ag == null || Ag.AvailabilityReplicas.Count <= 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Takes the database out of its availability group on this instance. It does nothing when
        /// the group does not list the database or the database is not joined here. Errors are only
        /// logged.
        /// </summary>
        public void RemoveDatabaseFromAg(SmSqlDb smSqlDb)
        {
            try
            {
                var availabilityGroup = Server.AvailabilityGroups[smSqlDb.AgName];
                var db = availabilityGroup.AvailabilityDatabases[smSqlDb.Name];

                //The Primary will have the availability group database joined, to remove the database from AG
                if (db == null || !db.IsJoined)
                {
                    return;
                }

                // The batch first switches to the master database, so that the ALTER does not run
                // inside the database being removed.
                var tsql = string.Format("use [{0}] ", SmSqlHelper.MASTER_DATABASE);

                //In SQL 11 we cannot drop the database from AG, so we had to disable the HADR
                //http://technet.microsoft.com/en-us/library/ff877973.aspx
                if (db.Parent.AvailabilityReplicas[smSqlDb.SQLInstance].Role == AvailabilityReplicaRole.Secondary)
                {
                    // When this instance holds the secondary role, the database leaves the group
                    // by turning HADR off for it.
                    tsql += string.Format("ALTER DATABASE [{0}] SET HADR OFF", EscapeSqlIdentifier(smSqlDb.Name, "]"));
                }
                else
                {
                    // On the primary, the group removes the database. Both names go inside
                    // brackets with "]" doubled.
                    tsql += string.Format("ALTER AVAILABILITY GROUP [{0}] REMOVE DATABASE [{1}]", EscapeSqlIdentifier(smSqlDb.AgName, "]"), EscapeSqlIdentifier(smSqlDb.Name, "]"));
                }

                ExecuteSqlCommand(tsql);
            }
            catch (Exception e)
            {
                SmSqlHelper.LogExceptionMessage(e);
            }
        }

        /// <summary>
        /// Fills smSqlDb from the SMO database of that name, creating it if the caller passed null;
        /// the ref parameter hands the new object back. A missing database throws inside the try
        /// and is only logged, so the caller's object may stay null or unchanged.
        /// </summary>
        public void GetSmSqlDatabase(string dbName, ref SmSqlDb smSqlDb, string hostName = null, bool ExcludeFiles = false)
        {
            try
            {
                //Check if given database is valid or not on that Sql Server Instance
                if (!Server.Databases.Contains(dbName))
                {
                    throw new Exception("Database " + dbName + "  does not exists");
                }

                // An existing object is updated in place, so fields not set here keep the caller's
                // values.
                if (smSqlDb == null)
                    smSqlDb = new SmSqlDb();

                string ReadableSecondary = string.Empty;

                // Host is set only when a host name is given.
                if (hostName != null)
                    smSqlDb.Host = hostName;

                Database smoDb = Server.Databases[dbName];
                
                LogManager.Log(eLogLevel.Verbose, @"Fetching Database [{0}] properties...", smoDb.Name);

                smSqlDb.Name = smoDb.Name;
                // Id joins the server name and the database name with a backslash. For example,
                // server SRV1\SQL01 and database Sales give SRV1\SQL01\Sales.
                smSqlDb.Id = string.Format("{0}\\{1}", smoDb.Parent.Name, smoDb.Name);
                smSqlDb.Type = "SQL Database";
                smSqlDb.IsSimpleRecoveryMode = smoDb.RecoveryModel == RecoveryModel.Simple;
                smSqlDb.IsSystemDb = smoDb.IsSystemObject;
                smSqlDb.DbStatus = SMOHelper.Get_SmSqlDb_Status(smoDb.Status);

                // We store Sql Instance in 'SQLInstance' field
             
                smSqlDb.SQLInstance = smoDb.Parent.Name;
                smSqlDb.Version = smoDb.Parent.VersionMajor.ToString();
                // Starts every database as not selectable. Only GetSelectable, reached after the
                // files are loaded, can turn this on.
                smSqlDb.IsSelectable = false;
                smSqlDb.DatabaseGUID = smoDb.DatabaseGuid.ToString();

                // Availability-group details are read only when the major version is at least
                // VERSION_SQL_SERVER_2012. On older servers ReadableSecondary stays empty and the
                // SMO file path below is used.
                if (smoDb.Parent.VersionMajor >= SmSqlHelper.VERSION_SQL_SERVER_2012)
                {
                    ReadableSecondary = SMOHelper.FillAgDetails(smSqlDb, smoDb);
                }

                // With ExcludeFiles, the method returns here, before the files are read and before
                // GetSelectable runs, so IsSelectable stays false.
                if (ExcludeFiles)
                {
                    return;
                }
              
                // For these two readable-secondary settings, the files are read through a T-SQL
                // query instead of the SMO file collections.
                if ((ReadableSecondary.Equals("AllowNoConnections", StringComparison.CurrentCultureIgnoreCase)) ||
                        (ReadableSecondary.Equals("AllowReadIntentConnectionsOnly", StringComparison.CurrentCultureIgnoreCase)))
                {
                    //Readable Secondary Replica
                    LogUtility.WriteLog(eLogLevel.Info, "The readable secondary option in the secondary replica is set to : " + ReadableSecondary);
                    BuildDataAndLogFilesDetails(smoDb, smSqlDb);
                }
                else
                {
                    SMOHelper.Get_File_Groups(smoDb, smSqlDb);
                    // Get log file(s).
                    SMOHelper.Get_Log_Files(smoDb, smSqlDb);
                }
                // GetSelectable makes the database selectable only when its name is not tempdb,
                // ignoring case, its status is Normal, and IsOwnerSysadmin returns true.
                GetSelectable(smSqlDb);
            }
            catch (Exception e)
            {
                SmSqlHelper.LogExceptionMessage(e);
                SmSqlHelper.ReturnErrorResult(null, "Failed to get the details of database " + dbName , -1);
            }
        }

        public void BuildDataAndLogFilesDetails(Database db, SmSqlDb smSqlDb)
        {
            Dictionary<string, string> fgDetails = new Dictionary<string, string>();
            // FILEPATHQUERY is formatted with the database name escaped for a string literal.
            string filepath = string.Format(SmSqlHelper.FILEPATHQUERY, EscapeSqlLiteral(smSqlDb.Name));
            fgDetails = ExecuteQueryWithMultipleRowsResults(filepath);
            // With no rows, the existing file lists are left as they were.
            if ((fgDetails == null) || (fgDetails.Count == 0))
            {
                return;
            }
            List<SmSqlFileGroup> sqlDbFilegroups;
            List<SmAppFile> sqlFiles;
            // SMOHelper.Build_File_Groups turns the query rows into filegroup and log-file lists,
            // which then replace the database's current lists.
            SMOHelper.Build_File_Groups(db, fgDetails, SmAuth, out sqlDbFilegroups, out sqlFiles);

            smSqlDb.SqlDbFileGroups = sqlDbFilegroups;
            smSqlDb.SqlDbLogFiles = sqlFiles;
        }

        public string GetRootDirectory()
        {
            return Server.RootDirectory;
        }

        public bool IsSystemDb(string sqlDbName)
        {
            // Reads IsSystemObject from the SMO database of that name.
            var db = Server.Databases[sqlDbName];
            return db.IsSystemObject;
        }

        /// <summary>
        /// Refresh all the collections of each database object so we can edit data flags as _caseSensitive etc, 
        /// Since this is a performance impact call we are only doing this for special cases
        /// </summary>
        public void Refresh()
        {
            // Reloads the whole Databases collection from the server, so the next reads reflect
            // current state.
            Server.Databases.Refresh();
        }

        /// <summary>
        /// Rename the clone to its proper name
        /// </summary>
        /// <param name="tempCloneName"></param>
        /// <param name="targetcloneName"></param>
        public void RenameClone(string tempCloneName, string targetcloneName)
        {
            // Renames through SMO. The database named tempCloneName must exist on this server.
            Server.Databases[tempCloneName].Rename(targetcloneName);
        }

        /// <summary>
        /// Method to set sqlDb.IsSelectable
        /// </summary>
        /// <param name="db"></param>
        public void GetSelectable(SmSqlDb db)
        {
            //do not auto select tempdb
            db.IsSelectable = !db.Name.Equals(SmSqlHelper.TEMPDB, StringComparison.CurrentCultureIgnoreCase) && db.DbStatus == SmEnumDbStatus.Normal && this.IsOwnerSysadmin();
        }
    }
}

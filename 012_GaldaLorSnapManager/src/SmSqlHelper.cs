/*
 * Shared constants and static helpers for the SQL Server plug-in: timeouts read from app settings,
 * $-prefixed command variable names, and string utilities that split and rebuild instance names
 * such as HOST\INST, where the default MSSQLSERVER instance is addressed by host name alone. The
 * name helpers feed one another; for example, BuildFailOverClusteredInstance turns cluster
 * resource names into full instance names through ExtractInstanceNameFromResourceName and
 * GetFullSqlInstanceName. Other helpers convert streams to and from Base64, reduce an exception to
 * its innermost message, read the plug-in version from the registry, map log folders per host or
 * clustered server from a request, and pick credentials by precedence. The class keeps no mutable
 * state. Its configuration-backed fields are parsed once, when the type is initialized, so a
 * present but non-integer setting makes that initialization throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using SnapMgrHelper;
using Microsoft.Win32;
using SnapMgrContracts;
using SMCoreContracts;
using SnapMgrContracts.Workflow;
namespace GaldaLor.SnapManager
{
    /// <summary>
    /// Job kinds. Discovery is pinned to 0 and each later member takes the next integer, so
    /// inserting a member renumbers every member after it.
    /// </summary>
    public enum SmSqlJobTypeEnum
    {
        Discovery = 0,
        FullBackup,
        LogBackup,
        AgBackup,
        Verification,
        Clone,
        Restore,
        UnKnown,
    };

    public static class SmSqlHelper
    {
        public static readonly String SQLINSTANCES = "SQLINSTANCES";
        public static readonly String STORAGEGRAPH = "STORAGEGRAPH";
        public static readonly String HOSTNAME = "HOSTNAME";
        public static readonly String UNMANAGEDDISKS = "UNMANAGEDDISKS";
        public static readonly String EXCLUDESAN = "EXCLUDESAN";
        public static readonly String EXCLUDESMB = "EXCLUDESMB";
        public static readonly String BACKUPMANAGER = "BACKUPMANAGER";
        public static readonly String RESTOREMANAGER = "RESTOREMANAGER";
        public static readonly string SERVICERUNNING = "Running";
        public static readonly string SERVICESTATEUNKNOWN = "Unknown";
        public static readonly string DEFAULTINSTANCE = "MSSQLSERVER";
        public static readonly string SQLSRVDISPLAYNAME = "SQL Server (%)";
        public static readonly string SQLSERVER = "SQL Server";
        public static readonly string HOSTFQDN = "HOSTFQDN";
        public static readonly string SQLVDIMETADATA = "SQLVDIMETADATA";
        public static readonly string DATABASES = "DATABASES";
        public static readonly string TEMPDB = "tempdb";
        public static readonly Int32 QUIESCE_TIMEOUT = 1800000;// In ms - 30 minutes to complete the quiesce 
        public static readonly string SMSQL_SMO_APPNAME = "SnapManager for SQL Server";
        public static readonly string DEFAULINSTANCETAGENT = "SQLSERVERAGENT";
        public static readonly string NAMEDINSTANCEAGENT = "SQLAgent$";
        /// <summary>
        /// The 10800 default applies only when the StatementTimeout key is missing, not when it is
        /// empty or malformed.
        /// </summary>
        public static readonly Int32 SQL_QUERY_TIMEOUT = int.Parse(ConfigurationManager.AppSettings["StatementTimeout"] ?? "10800"); //In Seconds. 3 hrs.
        public static readonly string AVAILABILITYGROUP = "AVAILABILITYGROUP";
        public static readonly string LogFileName = "SMSQLService.log";
        public static readonly string PluginName = "SmSql";
        public static readonly string LOGGED_IN_USER_AUTH = "LoggedInUserAuth";
        public static readonly string SMSQL_DATETIME_FORMAT = "yyyy_MM_dd_HH_mm_ss_fff";
        public static readonly string DEFAULT_DATETIME_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";
        public static readonly string STANDBYFILE_EXTENSION = ".dat";
        public static readonly int VERSION_SQL_SERVER_2012 = 11;
        public static readonly int VERSION_SQL_SERVER_2014 = 12;
        public static readonly string JOINEDFAILOVERCLUSTERINSTANCE = "JoinedFailOverClusterInstance";
        public static readonly string JOINEDSTANDALONEINSTANCE = "JoinedStandaloneInstance";
        public static readonly string SERVICESTOPPED = "Stopped";
        public static readonly string SECONDARY = "Secondary";
        public static readonly string ServiceName = "SCSQLPluginService";
        public static readonly string ServiceDescription = "SnapCenter Plug-in  for Microsoft SQL Server Service";
        public static readonly string SmPluginName = "SnapCenter Plug-in  for Microsoft SQL Server";
        public static readonly string MASTER_DATABASE = "master";
        public static readonly string SMOBJECTvsSMAUTH = "SmObjectVsSmAuth";
        /// <summary>
        /// Uninstall entry read by GetPlugInVersionFromRegistry, which takes its DisplayVersion
        /// value (VersionKey).
        /// </summary>
        private static readonly string ProductUninstallRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{40094C2C-5683-4F4C-8293-FE199EFBF373}";
        private static readonly string VersionKey = "DisplayVersion";
        public static readonly string LOG_BACKUP_EXTENSION = ".TRB";
        public static readonly string FULL_BACKUP_EXTENSION = ".BAK";

        #region Command Variables 
        public static readonly String CMD_VAR_SQL_DATABASE = "$Database";
        public static readonly String CMD_VAR_SQL_INSTNACE = "$ServerInstance";
        public static readonly string CMD_VAR_SQL_LOGBACKUP = "$LogBackupFile";
        public static readonly string CMD_VAR_SQL_LOGDIRECTORY = "$LogDirectory";
        public static readonly string CMD_VAR_SQL_TARGETDB = "$TargetDatabase";
        public static readonly string CMD_VAR_SQL_TARGETINST = "$TargetServerInstance";
        public static readonly string CMD_VAR_SQL_STANDBYFILE = "$StandbyFile";
        public static readonly string CMD_VAR_BACKUP_NAME = "$BackupName";
        public static readonly string CMD_VAR_SQL_LOGSNAPSHOT = "$LogSnapshot";
        public static readonly string CMD_VAR_SQL_SNAPSHOT_NAME = "$SqlSnapshot";
        public static readonly string CMD_VAR_SQL_SIF_PATH = "$SnapInfoPath";
        public static readonly string CMD_VAR_SQL_SNAPSHOT_INFO = "$InfoSnapshot";
        public static readonly string CMD_VAR_SQL_OPERATION_STATUS = "$OperationStatus";
        public static readonly string CMD_VAR_SQL_COMMAND_STATUS = "$PreCommandStatus";
        #endregion

        /// <summary>
        /// Format string whose {0} receives a database name; for that database the join returns
        /// each file's logical name and physical path.
        /// </summary>
        public static readonly String FILEPATHQUERY = "select B.name, B.physical_name from sys.databases as A, sys.master_files as B where A.database_id = B.database_id and A.name = ( '{0}' )";
        /// <summary>
        /// Parsed as an int and then widened to double; 180 is used when DatabaseEnumerationTimeout
        /// is absent.
        /// </summary>
        public static readonly double DATABASES_DISCOVERY_TIMEOUT = int.Parse(ConfigurationManager.AppSettings["DatabaseEnumerationTimeout"] ?? "180");
        /// <summary>
        /// 1440 is used when RunningJobTimeout is absent from app settings.
        /// </summary>
        public static readonly int RUNNING_JOB_TIMEOUT = int.Parse(ConfigurationManager.AppSettings["RunningJobTimeout"] ?? "1440");
        public static readonly Int32 SQL_CONNECTION_TIMEOUT = int.Parse(ConfigurationManager.AppSettings["SqlConnectionTimeoutSeconds"] ?? "60");//In Seconds. 60 seconds

        public static readonly String SQL_ERROR_ACCESS_DENIED = "ACCESS IS DENIED";
        public static readonly Int32 SQL_HRESULT_ACCESS_DENIED = -2146233088; // Hex = 0x80131500
        public static readonly Int32 CLONE_RETRY_TIMEOUT = int.Parse(ConfigurationManager.AppSettings["CloneRetryTimeout"] ?? "30");//In seconds. default 30 seconds

        /// <summary>
        /// Builds the name used to address an instance. Example: ("SRV1", "mssqlserver") gives
        /// SRV1, ("SRV1", "INST2") gives SRV1\INST2, and ("SRV1", "A\B") gives A\B.
        /// </summary>
        public static String GetFullSqlInstanceName(String HostName, String InstanceName)
        {
            // A backslash means InstanceName is already host-qualified, so HostName is ignored.
            if (InstanceName.IndexOf(@"\") >= 0)
            {
                return InstanceName;
            }
            // ToUpper makes the default-instance match case-insensitive; that instance is reached
            // by host name alone.
            if (InstanceName.ToUpper() == DEFAULTINSTANCE)
            {
                return HostName;
            }
            else
            {
                return HostName + @"\" + InstanceName;
            }
        }

        /// <summary>
        /// Returns everything after the first backslash, or the whole input when there is none. So
        /// SRV1\INST2 gives INST2, while a bare SRV1 comes back as SRV1 rather than MSSQLSERVER,
        /// unlike ExtractName with binstanceName set.
        /// </summary>
        public static String GetInstanceName(String FullSqlInstance)
        {
            int index = FullSqlInstance.IndexOf(@"\");
            if (index >= 0)
            {
                return FullSqlInstance.Substring(index + 1);
            }
            else
            {
                return FullSqlInstance;
            }
        }

        /// <summary>
        /// Fills in an error result, creating an SMResult when none is passed. The code is always
        /// overwritten, defaulting to -1. The message is logged at Info and stored only when
        /// non-null, so a null message keeps any message already on the passed result.
        /// </summary>
        public static SMResult ReturnErrorResult(SMResult result = null, string message = null, int errorCode = -1)
        {
            if (result == null)
            {
                result = new SMResult();
            }
            result._errorCode = errorCode;
            if (message != null)
            {
                LogManager.Log(eLogLevel.Info, message);
                result._message = message;
            }
            return result;
        }

        /// <summary>
        /// Writes only the innermost exception's message, through LogUtility rather than
        /// LogManager, and writes nothing when that message is empty.
        /// </summary>
        public static void LogExceptionMessage(Exception ex)
        {
            String ExceptionInformation = GetExceptionMessage(ex);
            if (!string.IsNullOrEmpty(ExceptionInformation))
            {
                LogUtility.WriteLog(eLogLevel.Info, ExceptionInformation);
            }
        }

        /// <summary>
        /// This method is used to change the stream to base64 string
        /// </summary>
        /// <param name="stream">Stream to be changed</param>
        /// <returns>Base64String</returns>
        public static string Base64Encode(Stream stream)
        {
            // Rewinds so the whole stream is encoded wherever the caller left it; this needs a
            // seekable stream.
            stream.Position = 0;
            byte[] buffByte = new byte[stream.Length];
            stream.Read(buffByte, 0, (int)stream.Length);
            // The caller's stream is closed here and cannot be used after encoding.
            stream.Close();
            return Convert.ToBase64String(buffByte);
        }

        /// <summary>
        /// This method is used to change the base64 string to stream
        /// </summary>
        /// <param name="base64EncodedData">Base64 string to be changed</param>
        /// <returns>Stream</returns>
        public static Stream Base64Decode(string base64EncodedData)
        {
            // Convert.FromBase64String throws FormatException for text that is not valid Base64.
            byte[] buffByte = Convert.FromBase64String(base64EncodedData);
            MemoryStream stream = new MemoryStream();
            stream.Write(buffByte, 0, buffByte.Length);
            // Rewound after writing so the caller reads from the first byte; the caller owns and
            // disposes the returned stream.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Identify the hostname from FQDN
        /// </summary>
        /// <param name="fqdn">fully qualified domain name</param>
        /// <returns>HostName</returns>
        public static string HostNameFromFqdn(string fqdn)
        {
            string hostName = string.Empty;
            if (!string.IsNullOrEmpty(fqdn))
            {
                // Splits on every dot and keeps the first label: host1.example.local gives host1.
                string[] sqlInstArray = fqdn.Split(new[] { "." }, StringSplitOptions.None).AsEnumerable<string>().ToArray();
                hostName = sqlInstArray.ElementAt<string>(0);
                // A leading dot leaves the first label empty, so the whole input is returned
                // instead: .example gives .example.
                if (string.IsNullOrEmpty(hostName))
                {
                    hostName = fqdn;
                }
                LogManager.Log("Host/Cluster name = " + hostName);
            }
            return hostName;
        }

        /// <summary>
        /// Pulls an instance name out of a cluster resource name. Blank input and a bare "SQL
        /// Server" both map to MSSQLSERVER. A name without a parenthesis comes back unchanged.
        /// </summary>
        public static string ExtractInstanceNameFromResourceName(string completeName)
        {
            if (string.IsNullOrWhiteSpace(completeName) 
                || completeName.Equals(SQLSERVER, StringComparison.CurrentCultureIgnoreCase))
            {
                return DEFAULTINSTANCE;
            }
            // Takes the text between the positions FindIndex reports for '(' and ')'. For "SQL
            // Server (INST1)" those are 11 and 17, so Substring(12, 5) gives INST1.
            if (completeName.FindIndex('(') != -1)
            {
                return completeName.Substring(
                           completeName.FindIndex('(') + 1,
                           (completeName.FindIndex(')') - completeName.FindIndex('(') - 1));
            }
            return completeName;
        }

        /// <summary>
        /// Splits HOST\INSTANCE. binstanceName selects the instance part and false selects the host
        /// part, so SRV1\INST2 gives INST2 or SRV1. Input without a backslash yields MSSQLSERVER
        /// for the instance part and the whole input for the host part.
        /// </summary>
        public static string ExtractName(string completeName, bool binstanceName = false)
        {
            string name = string.Empty;
            if (completeName.Contains(@"\"))
            {
                // Only the first two backslash-separated segments are ever read; any later
                // segments are ignored.
                name = binstanceName ? completeName.Split(new[] { "\\" }, StringSplitOptions.None).AsEnumerable<string>().ElementAt<string>(1) : completeName.Split(new[] { "\\" }, StringSplitOptions.None).AsEnumerable<string>().ElementAt<string>(0);
            }
            else
            {
                name = binstanceName == true ? DEFAULTINSTANCE : completeName;
            }
            return name;
        }

        /// <summary>
        /// Tells whether instName matches the instance part of any clustered instance's full name.
        /// A null list gives false.
        /// </summary>
        public static bool CheckForFciInstance(string instName, List<SmSQLServerInstance> fciInstances)
        {
            bool bReturn = false;
            if (fciInstances != null)
            {
                fciInstances.ForEach(fci =>
                {
                    string fciInstName = ExtractName(fci.Name, true);
                    // Comparison ignores case under the current culture. A default-instance
                    // clustered name such as VSQL1 yields MSSQLSERVER through ExtractName, so
                    // instName MSSQLSERVER matches it. The loop keeps running after a match.
                    if (instName.Equals(fciInstName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        bReturn = true; 
                    }
                });
            }
            return bReturn;
        }

        /// <summary>
        /// Collects instance names from mixed resources, preserving order and keeping duplicates. A
        /// null request or resource list gives an empty list.
        /// </summary>
        public static List<string> GetInstancesFromSmObject(SmGetClusterResourcesOwnerRequest request)
        {
            List<String> sqlInstances = new List<String>();
            if (request != null && request.Resources != null)
            {
                request.Resources.ForEach(Obj =>
                {
                    // Instances contribute their Name and databases their SQLInstance; resources
                    // of any other type are skipped.
                    SmSQLServerInstance sqlInstance = Obj as SmSQLServerInstance;
                    if (sqlInstance != null)
                    {
                        sqlInstances.Add(sqlInstance.Name);
                    }
                    else
                    {
                        SmSqlDb sqlDb = Obj as SmSqlDb;
                        if (sqlDb != null)
                        {
                            sqlInstances.Add(sqlDb.SQLInstance);
                        }
                    }
                });
            }
            return sqlInstances;
        }
        /// <summary>
        /// Pairs each network-name resource with every SQL Server resource in the same resource
        /// group, producing one clustered instance per pair. The out list is assigned before
        /// looping, so it is empty rather than unset when nothing pairs.
        /// </summary>
        public static void BuildFailOverClusteredInstance(List<SMClusterResource> lstNetwork, List<SMClusterResource> lstSqlServer, out List<SmSQLServerInstance> fciInstances)
        {
            fciInstances = new List<SmSQLServerInstance>();
            foreach(var net in lstNetwork)
            {
                LogUtility.WriteLog(eLogLevel.Verbose, "Resource Group Name = " + net.strResGroup);
                foreach(var sql in lstSqlServer)
                {
                    SmSQLServerInstance smInstance = new SmSQLServerInstance();
                    // Group names are compared case-sensitively. The instance object built above
                    // is discarded when the groups differ.
                    if(sql.strResGroup.Equals(net.strResGroup))
                    {
                        smInstance.Owner = net.strOwner;
                        // Both resource names pass through the same extraction, so network VSQL1
                        // with SQL resource "SQL Server (INST1)" yields VSQL1\INST1, and with a
                        // bare "SQL Server" yields just VSQL1.
                        string sqlInst = ExtractInstanceNameFromResourceName(sql.strName);
                        string NetInst = ExtractInstanceNameFromResourceName(net.strName);
                        smInstance.Name = GetFullSqlInstanceName(NetInst, sqlInst);
                        // Online maps to Running and Offline to Stopped; every other cluster state
                        // is reported as Unknown.
                        if(sql.state == SMClusterResourceState.ClusterResourceOnline)
                        {
                            smInstance.ServiceState = SERVICERUNNING;
                        }
                        else if (sql.state == SMClusterResourceState.ClusterResourceOffline)
                        {
                            smInstance.ServiceState = SERVICESTOPPED;
                        }
                        else
                        {
                            smInstance.ServiceState = SERVICESTATEUNKNOWN;
                        }
                        smInstance.IsClustered = true;
                        fciInstances.Add(smInstance);
                    }
                }
            }
        }

        public static string GetFQDNfromEndPointUrl(string endPointUrl)
        {
            return endPointUrl.Substring(endPointUrl.FindIndex('/') + 2, endPointUrl.LastIndexOf(':') - endPointUrl.FindIndex('/') - 2);
        }

        /// <summary>
        /// Returns an empty string when the uninstall key is absent, and null when the key exists
        /// but has no DisplayVersion value.
        /// </summary>
        public static string GetPlugInVersionFromRegistry()
        {
            string plugInVersion = string.Empty;
            // get plugin version from uninstall information
            RegistryKey localmachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            // The key is looked up under the 32-bit registry view opened above, which stays the
            // same even when the process is 64-bit.
            RegistryKey uninstallRegistryKey = localmachine.OpenSubKey(ProductUninstallRegKey);
            if (uninstallRegistryKey != null)
            {
                plugInVersion = (string)uninstallRegistryKey.GetValue(VersionKey);
            }
            return plugInVersion;
        }

        /// <summary>
        /// Builds a map from host or clustered-server name to log folder, drawing on the request's
        /// plug-in configurations. A null HostEx or plug-in list gives an empty map.
        /// </summary>
        public static Dictionary<String, String> GetLogDirectoryPath(SmRequest request)
        {
            LogManager.Log(eLogLevel.Verbose, "GetLogDirectoryPath - start");
            // Keys ignore case, so SQL01 and sql01 share one entry.
            Dictionary<String, String> hashLogDirPath = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            if (request.HostEx != null && request.HostEx.HostPluginInfos != null)
            {
                foreach (SmPluginInfo pluginInfo in request.HostEx.HostPluginInfos)
                {
                    // Only entries for the SMSQL plug-in code whose configuration is an
                    // SmSqlConfiguration are read; any other configuration is skipped.
                    if (pluginInfo.PluginCode == SmPluginCode.SMSQL && pluginInfo.PluginConfiguration != null)
                    {
                        SmSqlConfiguration sqlConfiguration = pluginInfo.PluginConfiguration as SmSqlConfiguration;
                        if (sqlConfiguration != null)
                        {
                            if (sqlConfiguration.HostLogFolderCollection != null && sqlConfiguration.HostLogFolderCollection.Count > 0)
                            {
                                foreach (SmSqlLogConfiguration config in sqlConfiguration.HostLogFolderCollection)
                                {
                                    if ((!string.IsNullOrEmpty(config.HostResource.ResourceName) && (!string.IsNullOrEmpty(config.AppObject.Name))))
                                    {
                                        // Host entries are keyed by short host name, so
                                        // host1.example.local becomes host1.
                                        string name = HostNameFromFqdn(config.AppObject.Name);
                                        // The first folder seen for a name wins. Host entries are
                                        // read before clustered ones within each configuration, so
                                        // a host and a clustered server with the same short name
                                        // keep the host's folder.
                                        if (!hashLogDirPath.ContainsKey(name))
                                        {
                                            hashLogDirPath[name] = config.HostResource.ResourceName;
                                            LogManager.Log(eLogLevel.Verbose, "Log directory of Host [{0}] : [{1}]", name, config.HostResource.ResourceName);
                                        }
                                    }
                                }
                            }
                            
                            if (sqlConfiguration.FCIInstanceLogFolderCollection != null && sqlConfiguration.FCIInstanceLogFolderCollection.Count > 0)
                            {
                                foreach (SmSqlLogConfiguration config in sqlConfiguration.FCIInstanceLogFolderCollection)
                                {
                                    if ((!string.IsNullOrEmpty(config.HostResource.ResourceName) && (!string.IsNullOrEmpty(config.AppObject.Name))))
                                    {
                                        // Clustered entries are keyed by the part before the
                                        // backslash, so VSQL1\INST1 becomes VSQL1. Callers must
                                        // look up by virtual server name, not by full instance
                                        // name.
                                        string name = ExtractName(config.AppObject.Name,binstanceName:false);
                                        if (!hashLogDirPath.ContainsKey(name))
                                        {
                                            hashLogDirPath[name] = config.HostResource.ResourceName;
                                            LogManager.Log(eLogLevel.Verbose, "Log directory of FCI [{0}] : [{1}]", config.AppObject.Name, config.HostResource.ResourceName);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            LogManager.Log(eLogLevel.Verbose, "GetLogDirectoryPath - end");
            return hashLogDirPath;
        }

        /// <summary>
        /// Get SMAuthentication object which contains user name and password
        /// </summary>
        /// <returns>SMAuth</returns>
        public static SmAuth GetSqlAccess(SmRequest request, SmObject smsqlDb)
        {
            if (smsqlDb.Auth != null && !String.IsNullOrEmpty(smsqlDb.Auth.UserName))
            {
                LogManager.Log(eLogLevel.Verbose, "SQL object user: [{0}]...", smsqlDb.Auth.UserName);

                return smsqlDb.Auth;
            }
            else if (request.UserOperationContext.User.Auth != null && !String.IsNullOrEmpty(request.UserOperationContext.User.Auth.UserName))
            {
                LogManager.Log(eLogLevel.Verbose, "Operation user: [{0}]...", request.UserOperationContext.User.Auth.UserName);
            }
            // Returned even when null or lacking a user name; the preceding check only decides
            // whether to log.
            return request.UserOperationContext.User.Auth;
        }

        /// <summary>
        /// If user inputs only hostname then it will extract domain name from getipglobalpropertices class. 
        /// If we are not able to extract domain name then will directly replace hostname.
        /// </summary>
        /// <param name="hostname">host name</param>
        /// <returns>hostname of combination of host name  and domain name</returns>
        public static string GetFQDN(string hostname)
        {
            if (hostname.Contains("."))
            {
                return hostname;
            }
            else
            {
                // The domain comes from the local machine's IP configuration, not from the named
                // host: sql01 on example.local gives sql01.example.local. A machine with no domain
                // returns the name unchanged.
                string strDomainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                if (!string.IsNullOrEmpty(strDomainName))
                {
                    return string.Format("{0}.{1}", hostname, strDomainName);
                }
                else
                {
                    return hostname;
                }
            }
        }

        /// <summary>
        /// This method is used to Get Exception Message
        /// </summary>
        /// <param name="ex">exception object</param>
        /// <returns>exception string</returns>
        public static string GetExceptionMessage(Exception ex)
        {
            string exceptionMessage = "";

            while (ex != null && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            if (ex != null && !string.IsNullOrEmpty(ex.Message))
            {
                exceptionMessage = ex.Message;
            }

            return exceptionMessage;
        }

        /// <summary>
        /// Checks for user name and get authentication object based on the logged in user and works for both host and cluster level. 
        /// </summary>
        /// <param name="workflowContext">work flow context</param>
        /// <param name="inst">SQL SERVER Instance</param>
        /// <returns>SMAuth</returns>
        public static SmAuth GetSmAuthentication(SmWorkflowContext workflowContext, SmSQLServerInstance inst, Dictionary<string, SmAuth> dic_smAuthVsSmobject)
        {
            SmAuth existingSmAuth = null;
            //Checking for credentials on individual instance if not we will be picking from logged in user auth
            if (inst.Auth != null && !String.IsNullOrEmpty(inst.Auth.UserName))
            {
                existingSmAuth = inst.Auth;
            }
            else if (dic_smAuthVsSmobject.ContainsKey(inst.Name))
            {
                // The dictionary's own comparer decides whether the instance name matches a key.
                dic_smAuthVsSmobject.TryGetValue(inst.Name, out existingSmAuth);
            }
            else
            {
                // The as-cast yields null when the context value is not an SmAuth.
                existingSmAuth = workflowContext[LOGGED_IN_USER_AUTH] as SmAuth;
            }
            return existingSmAuth;
        }
    }
}

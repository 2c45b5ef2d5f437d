/*
 * Defines PowerShell output shapes and small helpers for the cmdlets. Static Render/Get methods
 * copy server contract objects (hosts, backups, clones, verification servers) into flat objects
 * for display. PluginCode translates between cmdlet plugin codes and the SmPluginCode enum using
 * the PluginCodeValues table. DataSet validates dataset names and asks the policy service whether
 * chosen policies need a run-as account or a SQL scheduler instance. PolicyInfo.AddTriggers copies
 * the trigger fields that fit a schedule's type.
 */
using SMCoreContracts;
using SnapMgrContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SnapManager.PSModule
{
    public class HostInfo
    {
        public string Name { get; set; }
        public string Domain { get; set; }
        public string HostStatus { get; set; }
        public string Port { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Copies name, port, status text and type from the server host. Domain is left unset.
        /// </summary>
        public static HostInfo Render(SmHost host)
        {
            return new HostInfo
            {
                Name = host.Name,
                Port = host.Port,
                HostStatus = host.HostStatus.ToString(),
                Type = host.Type
            };
        }
    }

    internal class PluginCodeValues
    {
        public const string MSFT_SQL = "MSFT_SQL";
        public const string SCW = "SCW";
        public const string VSC = "VSC";

        /// <summary>
        /// Maps cmdlet plugin codes to enum values. Two codes differ from their enum names: SCW
        /// maps to SDW and MSFT_SQL maps to SMSQL.
        /// </summary>
        public static readonly Dictionary<string, SmPluginCode> SmPluginAssociation = new Dictionary<string, SmPluginCode>
        {
            {VSC, SmPluginCode.VSC},
            {SCW, SmPluginCode.SDW},
            {MSFT_SQL,SmPluginCode.SMSQL}
        };
    }

    public class PluginCode
    {
        public string Code { get; set; }
        public SmPluginCode SmCode { get; set; }
        /// <summary>
        /// The code is uppercased and looked up in the table first. Otherwise it is parsed
        /// case-insensitively as an enum name and mapped back to its cmdlet code, so "smsql"
        /// becomes Code "MSFT_SQL". Input matching neither keeps its uppercased text, and SmCode
        /// keeps the enum default.
        /// </summary>
        public PluginCode(string code)
        {
            Code = code.ToUpper();

            if (PluginCodeValues.SmPluginAssociation.ContainsKey(Code))
            {
                SmCode = PluginCodeValues.SmPluginAssociation[Code];
            }
            else
            {
                SmPluginCode smCode;
                if (Enum.TryParse(Code, true, out smCode))
                {
                    foreach (var key in PluginCodeValues.SmPluginAssociation.Keys)
                    {
                        if (PluginCodeValues.SmPluginAssociation[key] == smCode)
                        {
                            Code = key;
                            SmCode = smCode;
                            break;
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            return Code;
        }
    }

    public class BackupInfo
    {
        public string BackupId { get; set; }
        public string BackupName { get; set; }
        public DateTime BackupTime { get; set; }
        public string BackupType { get; set; }
        
        public static BackupInfo GetBackupInfo(SmBackup backup)
        {
            return new BackupInfo
                {
                    BackupId = backup.BackupId,
                    BackupName = backup.BackupName,
                    BackupTime = backup.BackupTime.GetValueOrDefault(),
                    BackupType = backup.BackupType
                };
        }


    }

    public class Databases {
        public string SourceDB;
        public string CloneDB;
    }

    public class CloneInfo
    {
        public string CloneId { get; set; }
        public string CloneName { get; set; }
        public DateTime CloneStartTime { get; set; }
        public DateTime CloneEndTime { get; set; }
        public List<string> Databases;

        public static CloneInfo GetCloneInfo(SmClone clone)
        {
            CloneInfo cloneInfo = new CloneInfo();
            cloneInfo.CloneId = clone.CloneID;
            cloneInfo.CloneName = clone.CloneName;
            // The clone must have both start and end times; reading Value on a null one throws
            // InvalidOperationException.
            cloneInfo.CloneStartTime = clone.Startime.Value;
            cloneInfo.CloneEndTime = clone.Endtime.Value;
            cloneInfo.Databases = new List<string>();
            foreach(SmCloneObjectMapping maping in clone.CloneObjects){
                // Each mapping becomes one display string, for example "SourceDB = Sales,CloneDB =
                // Sales_clone".
                cloneInfo.Databases.Add("SourceDB = "+maping.SourceObject.Name+",CloneDB = "+maping.CloneObject.Name);
            }
            return cloneInfo;
        }
    }

    public class DataSet
    {

        public DataSet()
        {
            VirtualMachines = new List<string>();
            Host = new List<string>();
        }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> Host { get; set; }

        public List<string> VirtualMachines { get; set; }

        /// <summary>
        /// Throws the invalid-dataset message unless the name uses only letters, digits, '-' and
        /// '_'. For example "db_01-a" passes and "db 1" throws.
        /// </summary>
        public static void IsAlphaNumeric(string name)
        {
            if (!CheckAlphaNumeric(name))
            {
                //If name is not alphanumeric then it will throw an exception
                string message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.IDS_CMDLET_INVALIDDATASET);
                throw new Exception(message);
            }
        }

        //Check if Sql scheduler is already over a policy
        public static void IsSQLSchedulerPolicy(List<string> policyNames, string type, string schedulerInstance, string runAs)
        {
            bool isSqlScheduler = false;
            bool hasScheduler = false;

            SmGetPolicySchedulerDetailsRequest getPolicySchedularDetailRequest = new SmGetPolicySchedulerDetailsRequest();
            getPolicySchedularDetailRequest.Policies = policyNames;
            getPolicySchedularDetailRequest.Policytype = type;
            SmGetPolicySchedulerDetailsResponse response = SnapManager.SMSProxy.ProxyFactory.PolicyProxyManager.GetPolicySchedulerDetails(getPolicySchedularDetailRequest);
            if (response != null)
            {
                var resultMap = response.KeyValue.ToDictionary(item => item.Key, item => item.Value);
                string value = string.Empty;
                if (resultMap.TryGetValue("HasScheduler", out value))
                {
                    bool.TryParse(value, out hasScheduler);
                }
                if (resultMap.TryGetValue("IsSQLScheduler", out value))
                {
                    bool.TryParse(value, out isSqlScheduler);
                }

            }
            // The run-as check comes first, so a reply with both flags true and both arguments
            // empty reports the missing run-as account.
            if (hasScheduler && string.IsNullOrEmpty(runAs))
            {
                throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.ID_SMAUTH_NO_RUN_AS));
            }
            if (isSqlScheduler && String.IsNullOrEmpty(schedulerInstance))
                throw new Exception(SnapMgrCoreResource.SnapMgrResourceAccessor.GetString(SnapMgrCoreResource.MessageConstants.SQLSCHEDULER_INSTANCE));
        }


        private static bool CheckAlphaNumeric(string strToCheck)
        {
            // The pattern matches any character outside the allowed set. An empty string has no
            // such character and passes, while a null string makes IsMatch throw.
            System.Text.RegularExpressions.Regex objAlphaNumericPattern = new System.Text.RegularExpressions.Regex("[^A-Za-z0-9-_]");
            return !objAlphaNumericPattern.IsMatch(strToCheck);
        }
    }

    public class PolicyInfo
    {

        public string DataSetName { get; set; }
        public string PolicyName { get; set; }
        public string Description { get; set; }
        public string RetentionType { get; set; }
        public string BackupType { get; set; }
        public string SchedulerName { get; set; }
        public string TaskStatus { get; set; }
        public string NextRunTime { get; set; }
        public string MostRecentRunTime { get; set; }
        public string Account { get; set; }
        public string Creator { get; set; }
        public string TriggerName { get; set; }
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// Sets trigger fields on the schedule for its current type only. The type names are
        /// compared lowercased, which matches equal enum values. Hourly always takes the repeat
        /// interval. Daily needs daysinterval other than -1, weekly needs week days, and monthly
        /// needs both days and months; otherwise the schedule is left as it was.
        /// </summary>
        public static void AddTriggers(short daysinterval, string daysOfTheWeek, string daysoftheMonth, string monthofTheYear, int RepeatTask_Every_Hour, ref SmSchedule schedule)
        {
            // OneTime is checked on its own and gets no extra fields; the chain below matches none
            // of its branches.
            if (schedule.SchedulerType.ToString().ToLower() == SmSchedulerType.OneTime.ToString().ToLower())
                schedule.SchedulerType = SmSchedulerType.OneTime;
            if (schedule.SchedulerType.ToString().ToLower() == SmSchedulerType.Hourly.ToString().ToLower())
            {
                schedule.SchedulerType = SmSchedulerType.Hourly;
                schedule.RepeatTask_Every_Hour = RepeatTask_Every_Hour;
            }
            else
                if (schedule.SchedulerType.ToString().ToLower() == SmSchedulerType.Daily.ToString().ToLower() && daysinterval != -1)
                {
                    schedule.SchedulerType = SmSchedulerType.Daily;
                    schedule.DaysInterval = daysinterval;
                }
                else
                    if (schedule.SchedulerType.ToString().ToLower() == SmSchedulerType.Weekly.ToString().ToLower() && daysOfTheWeek != null)
                    {
                        schedule.SchedulerType = SmSchedulerType.Weekly;
                        schedule.DaysOfTheWeek = daysOfTheWeek;
                    }
                    else
                        if (schedule.SchedulerType.ToString().ToLower() == SmSchedulerType.Monthly.ToString().ToLower() && daysoftheMonth != null && monthofTheYear != null)
                        {
                            schedule.SchedulerType = SmSchedulerType.Monthly;
                            schedule.DaysoftheMonth = daysoftheMonth;
                            schedule.MonthsofTheYear = monthofTheYear;
                        }
        }
    }
    public class PSVerificationServerInfo
    {
        public string Name { get; set; }
        public string HostName { get; set; }
        public string PlugIn { get; set; }
        public bool UseDriveLetterIfAvail { get; set; }
        public string DefaultMountPointFolder { get; set; }
        public int MaxJobCount { get; set; }
        public string Description { get; set; }
        public string EndpointURI { get; set; }

        public string PluginVersion { get; set; }

        public static PSVerificationServerInfo render(SmVerificationServer verifySvr)
        {
            PSVerificationServerInfo result = new PSVerificationServerInfo();
            result.Name = verifySvr.VerificationServerName;
            // The verification server must have a plugin object; its host name, plugin name,
            // endpoint and version are copied from it.
            result.HostName = verifySvr.VerifySvrPlugin.HostName;
            result.PlugIn = verifySvr.VerifySvrPlugin.PluginName;
            result.DefaultMountPointFolder = verifySvr.MountPointDir;
            result.Description = verifySvr.Description;
            // A server without a job limit is shown with MaxJobCount -1.
            result.MaxJobCount = verifySvr.MaxJobCount ?? -1;
            result.UseDriveLetterIfAvail = verifySvr.MountUseDrvAvail;
            result.EndpointURI = verifySvr.VerifySvrPlugin.EndpointURI;
            result.PluginVersion = verifySvr.VerifySvrPlugin.PluginVersion;

            return result;
        }
    }
}

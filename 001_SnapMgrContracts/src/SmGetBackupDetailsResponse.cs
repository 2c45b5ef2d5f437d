/*
 * Turns an SmOperationData key/value option set into plain holder objects for retention,
 * SnapMirror replication, pre and post scripts, and SnapVault settings. Each parser reads named
 * keys and treats a null entry as absent. Numeric values are converted with Convert, and flag
 * values are compared case-insensitively with "true". Unmatched or missing values leave the
 * defaults set by the field initializers. The holders expose public fields, so callers can also
 * change them after parsing.
 */
using System;
using SMCoreContracts;

namespace SnapMgrContracts
{
    /// <summary>
    /// Holds the parsed retention rule. nDays and nSnap stay at -1 unless their rule was chosen,
    /// and at most one of the two InExcess flags is set by GetRetentionInfo.
    /// </summary>
    public class RetentionInfo
    {
        public SmRetentionType retentionType;
        public bool bDelete = false;
        public bool bDInExcessOfSnaps = false;
        public bool bDInExcessOfDays = false;
        public double nDays = -1;
        public int nSnap = -1;

        public RetentionInfo()
        {
        }

        /// <summary>
        /// Returns null for null data. Otherwise deletion is turned on only when
        /// SmRetentionHelper.IsRetentionEnabled reports retention as enabled.
        /// </summary>
        public static RetentionInfo GetRetentionInfo(SmOperationData data)
        {
            if (data == null)
            {
                return null;
            }

            RetentionInfo info = new RetentionInfo();

            bool bAutoBackupDelete = SmRetentionHelper.IsRetentionEnabled(data);
            
            SmKeyValue olderthan = data[SmRetentionConstants._olderthan];
            SmKeyValue inexcess = data[SmRetentionConstants._inexcess];

            info.bDelete = false;

            if (!bAutoBackupDelete)
            {
                info.bDelete = false; 
            }
            else
            {
                // The older-than rule wins over the in-excess rule. If both keys are present, only
                // the days rule is recorded. For example, older-than "7" gives bDelete true,
                // bDInExcessOfDays true, nDays 7.0 and nSnap -1.
                if (olderthan != null)
                {
                    info.bDelete = true;
                    info.bDInExcessOfDays = true;
                    info.nDays = Convert.ToDouble(olderthan.Value);
                }
                else
                {
                    if (inexcess != null)
                    {
                        info.bDelete = true;
                        info.bDInExcessOfSnaps = true;
                        // Reached only when older-than is absent. For example, in-excess "5" gives
                        // bDelete true, bDInExcessOfSnaps true and nSnap 5.
                        info.nSnap = Convert.ToInt32(inexcess.Value);
                    }
                }
            }

            // The retention tag is read from the backup identification key and set independently
            // of whether deletion is enabled.
            info.retentionType = SmRetentionType.SmUnknownRetentionType;
            SmKeyValue retention = data[SmBackupOptionsTags._backupIdentificationTag];
            if (retention != null)
            {
                info.retentionType = GetRetentionType(retention.Value.ToLower());
            }

            return info;
        }

        /// <summary>
        /// Matches the text against the enum names without regard to case. For example, "WEEKLY"
        /// becomes Weekly, while null, empty or unrecognized text returns SmUnknownRetentionType.
        /// The catch block also falls back to the unknown value.
        /// </summary>
        public static SmRetentionType GetRetentionType(string retention)
        {
            SmRetentionType returnValue = SmRetentionType.SmUnknownRetentionType; 
            try
            {
                if (string.IsNullOrEmpty(retention))
                {
                    return returnValue;
                }

                if (retention.ToLower() == SmRetentionType.Hourly.ToString().ToLower())
                {
                    returnValue = SmRetentionType.Hourly;
                }
                else
                    if (retention.ToLower() == SmRetentionType.Daily.ToString().ToLower())
                    {
                        returnValue = SmRetentionType.Daily;
                    }
                    else
                        if (retention.ToLower() == SmRetentionType.Weekly.ToString().ToLower())
                        {
                            returnValue = SmRetentionType.Weekly;
                        }
                        else
                            if (retention.ToLower() == SmRetentionType.SmUnknownRetentionType.ToString().ToLower())
                            {
                                returnValue = SmRetentionType.SmUnknownRetentionType;
                            }
                            else
                                if (retention.ToLower() == SmRetentionType.Monthly.ToString().ToLower())
                                {
                                    returnValue = SmRetentionType.Monthly;
                                }

                return returnValue;
            }
            catch (Exception x)
            {
                x.ToString(); //make sure there are no build warnings
                return returnValue;
            }
        }

        /// <summary>
        /// Builds a readable summary of the rule.
        /// </summary>
        public string Description
        {
            get
            {
                try
                {
                    string strMessage = string.Empty;

                    // When bDelete is false, the summary is the fixed not-enabled message.
                    if (bDelete == false)
                    {
                        strMessage = "No backups need to be deleted as retention policy is not enabled.";
                        return strMessage;
                    }
                    else
                    {
                        // When bDelete is true, the summary is a header line, then the days or
                        // count line (days checked first), then the tag line. For example, nDays 7
                        // with Daily gives "Backups older than 7 days will be deleted." followed
                        // by "Retention Tag: Daily". If neither flag is set, only the header and
                        // tag lines appear. Any exception yields an empty string.
                        strMessage = "Backup Retention settings: " + Environment.NewLine;

                        if (bDInExcessOfDays == true)
                        {
                            strMessage += string.Format("Backups older than {0} days will be deleted.", nDays);
                        }
                        else if (bDInExcessOfSnaps == true)
                        {
                            strMessage += string.Format("Older backups in excess of {0} will be deleted.", nSnap);
                        }

                        strMessage += Environment.NewLine;
                        strMessage += string.Format("Retention Tag: {0}", retentionType);
                        strMessage += Environment.NewLine;

                        return strMessage;
                    }
                }
                catch (Exception x)
                {
                    x.ToString(); //make sure there are no build warnings
                    return string.Empty;
                }
            }
        }
    }

    public class ReplicationInfo
    {
        public bool bSnapMirror = false;

        public ReplicationInfo()
        {
        }
        public ReplicationInfo(bool bMirror)
        {
            this.bSnapMirror = bMirror;
        }

        /// <summary>
        /// Any value other than "true", in any letter case, yields false. For example, "True" sets
        /// bSnapMirror, while "yes" and "1" do not. A missing key also gives false. There is no
        /// null check on data itself.
        /// </summary>
        public static ReplicationInfo GetReplicationInfo(SmOperationData data)
        {
            ReplicationInfo info = new ReplicationInfo();

            SmKeyValue replication = data[SmBackupOptionsTags._replication];
            if (replication == null)
            {
                info.bSnapMirror = false;
                return info;
            }

            if (replication.Value.ToLower() == Boolean.TrueString.ToLower())
            {
                info.bSnapMirror = true;
            }
            else 
            {
                info.bSnapMirror = false;
            }

            return info;
        }
    }

    /// <summary>
    /// Describes the pre and post scripts, plus plugin, endpoint, job, timeout and host settings,
    /// for one operation.
    /// </summary>
    public class ScriptInfo
    {
        public bool bPreScript = false;
        public string strPreScript = string.Empty;
        public string strPreArgs = string.Empty;
        public string strPreScriptHost = string.Empty;
        public bool bPreScriptAllHosts = false;

        public bool bPostScript = false;
        public string strPostScript = string.Empty;
        public string strPostArgs = string.Empty;
        public string strPostScriptHost = string.Empty;
        public bool bPostScriptAllHosts = false;

        public SmPluginCode scriptPluginCode;
        public string scriptPluginEndPointURI;
        public long? jobId;
        public int? scriptTimeout;
        public long hostId;
        public ScriptInfo()
        {
            scriptPluginEndPointURI = string.Empty;
        }

        /// <summary>
        /// Although this is an instance method, it builds and returns a fresh ScriptInfo. The
        /// instance it is called on is not read or changed.
        /// </summary>
        public ScriptInfo GetScriptInfo(SmOperationData data, SmHost host)
        {
            ScriptInfo info = new ScriptInfo();
            // A null host gives hostId 0.
            info.hostId = (host != null) ? host.HostId : 0;

            // Optional keys are checked with ContainsKey before being read. jobId and
            // scriptTimeout stay null when their keys are absent.
            if (data.ContainsKey(SmBackupOptionsTags._job_id))
            {
                SmKeyValue jobId = data[SmBackupOptionsTags._job_id];
                info.jobId = Convert.ToInt64(jobId.Value);
            }

            if (data.ContainsKey("PluginCode"))
            {
                SmKeyValue pluginCode = data["PluginCode"];

                // Each check is a separate, case-sensitive comparison with an enum name. A value
                // that matches none of them leaves scriptPluginCode at the enum's default value.
                if (pluginCode.Value.Equals(SmPluginCode.SAP_HANA.ToString()))
                    info.scriptPluginCode = SmPluginCode.SAP_HANA;

                if (pluginCode.Value.Equals(SmPluginCode.FileSystem.ToString()))
                    info.scriptPluginCode = SmPluginCode.FileSystem;
                if (pluginCode.Value.Equals(SmPluginCode.HANACLI.ToString()))
                    info.scriptPluginCode = SmPluginCode.HANACLI;
                if (pluginCode.Value.Equals(SmPluginCode.PowerShell.ToString()))
                    info.scriptPluginCode = SmPluginCode.PowerShell;
                if (pluginCode.Value.Equals(SmPluginCode.SMSQL.ToString()))
                    info.scriptPluginCode = SmPluginCode.SMSQL;
                if (pluginCode.Value.Equals(SmPluginCode.DOMINO.ToString()))
                    info.scriptPluginCode = SmPluginCode.DOMINO;
                if (pluginCode.Value.Equals(SmPluginCode.RemoteRepoPlugin.ToString()))
                    info.scriptPluginCode = SmPluginCode.RemoteRepoPlugin;
            }

            if (data.ContainsKey("EndPointURL"))
            {
                SmKeyValue endPointURL = data["EndPointURL"];                
                // An empty endpoint value is ignored, so scriptPluginEndPointURI keeps the empty
                // string from the constructor.
                if (endPointURL != null && !string.IsNullOrEmpty(endPointURL.Value))
                    info.scriptPluginEndPointURI = endPointURL.Value;
            }

            if (data.ContainsKey(SmBackupOptionsTags._script_timeout))
            {
                SmKeyValue timeout = data[SmBackupOptionsTags._script_timeout];
                info.scriptTimeout = Convert.ToInt32(timeout.Value);

            }

            // A pre-script path turns the pre-script on. Its host and arguments are read without a
            // ContainsKey check and are tested for null instead.
            if (data.ContainsKey(SmBackupOptionsTags._pre_script_path))
            {
                SmKeyValue prePath = data[SmBackupOptionsTags._pre_script_path];
                info.strPreScript = prePath.Value;
                info.bPreScript = true;

                SmKeyValue preHost = data[SmBackupOptionsTags._pre_script_host];
                // A missing or empty host marks the script to run on all hosts and records this
                // machine's name from Environment.MachineName as the host.
                if (preHost != null && !string.IsNullOrEmpty(preHost.Value))
                {
                    info.strPreScriptHost = preHost.Value;
                }
                else
                {
                    info.bPreScriptAllHosts = true;
                    info.strPreScriptHost = Environment.MachineName;
                }

                SmKeyValue preArgs = data[SmBackupOptionsTags._pre_script_arguments];
                if (preArgs != null)
                {
                    info.strPreArgs = preArgs.Value;
                }

            }

            // Mirrors the pre-script handling: the path enables the post-script, a missing or
            // empty host means all hosts plus the local machine name, and arguments are optional.
            if (data.ContainsKey(SmBackupOptionsTags._post_script_path))
            {
                SmKeyValue postPath = data[SmBackupOptionsTags._post_script_path];
                info.strPostScript = postPath.Value;
                info.bPostScript = true;

                SmKeyValue postHost = data[SmBackupOptionsTags._post_script_host];
                if (postHost != null && !string.IsNullOrEmpty(postHost.Value))
                {
                    info.strPostScriptHost = postHost.Value;
                }
                else
                {
                    info.bPostScriptAllHosts = true;
                    info.strPostScriptHost = Environment.MachineName;
                }

                SmKeyValue postArgs = data[SmBackupOptionsTags._post_script_arguments];
                if (postArgs != null)
                {
                    info.strPostArgs = postArgs.Value;
                }
            }

            return info;            
        }

    }
    /// <summary>
    /// Holds whether SnapVault replication is requested and the label that goes with it.
    /// </summary>
    public class SnapVaultInfo
    {
        public bool bSnapVault = false;
        private string sLabelName;
        public SnapVaultInfo()
        {
        }
        public SnapVaultInfo(bool bVault)
        {
            this.bSnapVault = bVault;
        }

        public String LabelName
        {
            get
            {
                return sLabelName;
            }
            set
            {
                sLabelName = value;
            }
        }


        /// <summary>
        /// bSnapVault becomes true only for a replication value equal to "true" in any case; a
        /// missing key or any other value leaves it false. A missing label gives an empty string
        /// rather than null. As in the replication parser, there is no null check on data.
        /// </summary>
        public static SnapVaultInfo GetSnapVaultInfo(SmOperationData data)
        {

            SnapVaultInfo info = new SnapVaultInfo();

            SmKeyValue replication = data[SmBackupOptionsTags._replication_snapvault];
            SmKeyValue replication_label = data[SmBackupOptionsTags._replication_snapvault_label];

            if (replication == null)
            {
                info.bSnapVault = false;
            }

            if (replication != null)
                if (replication.Value.ToLower() == Boolean.TrueString.ToLower())
                {
                    info.bSnapVault = true;
                }
                else
                {
                    info.bSnapVault = false;
                }

            if (replication_label == null)
            {
                info.sLabelName = "";
            }
            else
            {
                info.sLabelName = replication_label.Value.ToString();
            }

            return info;
        }


    }
}

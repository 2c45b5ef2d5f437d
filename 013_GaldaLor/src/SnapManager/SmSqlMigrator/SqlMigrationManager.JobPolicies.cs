/*
 * Turns job command tokens into snap-manager policies. GetPoliciesFromJob picks a path by job
 * type. Backup-type jobs run several switch parsers over the same token array, each filling one
 * shared SMSQLBackupData passed by ref, and then hand it to ConvertBackupJobToBackupPolicy.
 * Verification jobs go to GetPolicyFromAVerificationJob, which fills an SMSQLVerifyData and builds
 * an SmVerificationPolicy whose Description packs the verification server fields.
 * getVerificationServerDetail later splits those fields back out. Every parser uses the same token
 * scheme: trim, drop one leading dash, split on spaces, treat the first word as the switch name
 * and the rest as a single value or a value list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapMgrHelper;
using System.Security.Cryptography;
using System.Net;
using Microsoft.Win32.TaskScheduler;

namespace GaldaLor.SnapManager.SmSqlMigrator
{
    public partial class SqlMigrationManager
    {
        /// <summary>
        /// Turns a day-of-week bit mask into a comma-separated list of day names, from Sunday (bit
        /// 1) to Saturday (bit 64), with no trailing comma.
        /// </summary>
        private string GetDaysofWeek(int frequencyInterval)
        {
            string days = string.Empty;
            // The tests run one after another and do not depend on each other, so names always
            // come out in Sunday-to-Saturday order. A mask of 127 yields all seven names.
            if ((frequencyInterval & 1) == 1) { days += "Sunday,"; }
            if ((frequencyInterval & 2) == 2) { days += "Monday,"; }
            if ((frequencyInterval & 4) == 4) { days += "Tuesday,"; }
            if ((frequencyInterval & 8) == 8) { days += "Wednesday,"; }
            if ((frequencyInterval & 16) == 16) { days += "Thursday,"; }
            if ((frequencyInterval & 32) == 32) { days += "Friday,"; }
            if ((frequencyInterval & 64) == 64) { days += "Saturday,"; }

            // Throws when no bit in 1..64 is set, because LastIndexOf returns -1 and Remove(-1) is
            // out of range. So an interval of 0 must not reach this method. Bits above 64 are
            // ignored. Example: 65 (1+64) gives "Sunday,Saturday" and 10 (2+8) gives
            // "Monday,Wednesday".
            days = days.Remove(days.LastIndexOf(",", System.StringComparison.Ordinal));
            return days;
        }

        /// <summary>
        /// Chooses the parse path by job type, compared case-insensitively. Backup and
        /// backup-verify jobs go through the same three parsers and differ only in the verify flag.
        /// Unknown types return null, so callers must handle that.
        /// </summary>
        private SmPolicy GetPoliciesFromJob(string[] commandTokenValueDictionary, string JobType)
        {
            // One backup-data object is shared by the parsers below. Each parser writes only the
            // fields for its own switches, so running them in sequence over the same tokens builds
            // one combined request.
            SMSQLBackupData cgBackupRequesFromJob = new SMSQLBackupData();
            // Stays false on the plain backup path. It is set true only on the backup-verify path,
            // before the conversion.
            bool bVerifyPolicy = false;

            // Logged at verbose level for every job type, including types that end with a null
            // result.
            SnapMgrHelper.LogManager.Log(SnapMgrContracts.eLogLevel.Verbose, "GetPolicyFromAbackupJob Start");

            // Both sides of each comparison are lowered, so "SqlBackup", "SQLBACKUP" and
            // "sqlbackup" all match. A null JobType throws NullReferenceException here, before any
            // branch is chosen.
            if (JobType.ToLower() == "WINDOWSBACKUP".ToLower() || JobType.ToLower() == "SQLBACKUP".ToLower())
            {
                // The retention and vault parsers each scan the whole token array from index 2 and
                // write separate fields. Their order here therefore does not decide which switch
                // sets which field.
                GetBackupTypeDetailsFromBackupJob(commandTokenValueDictionary, ref cgBackupRequesFromJob);
                GetRetentionDetailsFromBackupJob(commandTokenValueDictionary, ref cgBackupRequesFromJob);
                GetSnapVaultSnapMirroreDetailsFromBackupJob(commandTokenValueDictionary, ref cgBackupRequesFromJob);

                // The raw tokens are passed along with the filled data and the verify flag.
                return ConvertBackupJobToBackupPolicy(cgBackupRequesFromJob, bVerifyPolicy, commandTokenValueDictionary);
            }
            // Verification jobs skip the backup parsers entirely and use their own token loop,
            // which starts at index 1.
            if (JobType.ToLower() == "WINDOWSVERIFY".ToLower() || JobType.ToLower() == "SQLVERIFY".ToLower())
            {
                return GetPolicyFromAVerificationJob(commandTokenValueDictionary);
            }
            // Same steps as the backup branch. The only difference is that bVerifyPolicy is true
            // when ConvertBackupJobToBackupPolicy runs.
            if (JobType.ToLower() == "WINDOWSBACKUPVERIFY".ToLower() || JobType.ToLower() == "SQLBACKUPVERIFY".ToLower())
            {
                bVerifyPolicy = true;
                GetBackupTypeDetailsFromBackupJob(commandTokenValueDictionary, ref cgBackupRequesFromJob);
                GetRetentionDetailsFromBackupJob(commandTokenValueDictionary, ref cgBackupRequesFromJob);
                GetSnapVaultSnapMirroreDetailsFromBackupJob(commandTokenValueDictionary, ref cgBackupRequesFromJob);

                return ConvertBackupJobToBackupPolicy(cgBackupRequesFromJob, bVerifyPolicy, commandTokenValueDictionary);
            }
            // Any other job type, including an empty string, ends here after the start has been
            // logged.
            return null;
        }

        /// <summary>
        /// Parses a verification job's tokens into an SMSQLVerifyData, then builds an
        /// SmVerificationPolicy from it. The policy gets the verify count, the mirror-destination
        /// flag, pre and post scripts, DBCC options from _VerificationSettings, a packed server
        /// Description and a time-stamped name. Unrecognised switches are ignored, and a repeated
        /// value switch keeps its last value.
        /// </summary>
        private SmPolicy GetPolicyFromAVerificationJob(string[] commandTokenValueDictionary)
        {
            // Fields that no switch sets keep the defaults of a new SMSQLVerifyData.
            SMSQLVerifyData cgVerifyRequesFromJob = new SMSQLVerifyData();
            // Defaults to the local host name. A "svr" switch with a value replaces it.
            cgVerifyRequesFromJob.m_strServer = System.Net.Dns.GetHostName();

            // Pre and post commands start as null. They are created only when a related switch
            // appears, and the null checks after parsing depend on that.
            cgVerifyRequesFromJob.m_RunCmdPost = null;
            cgVerifyRequesFromJob.m_RunCmdPre = null;

            // Index 0 is skipped here, while the backup parsers below start at index 2. This
            // parser therefore looks at one more leading token than they do.
            for (int karg = 1; karg < commandTokenValueDictionary.Length; karg++)
            {
                // Both are reset for every token, so a value from one switch never carries over
                // into the next.
                string argname = null;
                string argval = null;

                argname = commandTokenValueDictionary[karg];
                // Null entries in the token array are skipped rather than dereferenced.
                if (argname != null)
                {
                    // Trim runs before the dash check, so spaces ahead of the dash are tolerated.
                    // For example, "  -attdb" becomes "attdb".
                    argname = argname.Trim();
                    // Both an ASCII hyphen and an en dash are accepted as the switch prefix. Only
                    // one leading character is removed.
                    if (argname.StartsWith("-") || argname.StartsWith("–"))
                    {
                        argname = argname.Substring(1);
                    }

                    // The token holds the switch name and its value separated by single spaces.
                    // Example: "-svr 'HOST1'" splits to ["svr", "'HOST1'"]. Double spaces give
                    // empty entries, which the list branch below skips.
                    string[] val = argname.Split(' ');
                    // A token with no space gives a single piece, so the whole token is the name
                    // and no value is set. An empty token gives an empty name that matches no
                    // switch.
                    argname = val[0];
                    // Stays null unless the multi-value branch below runs, or until the precmdargs
                    // and postcmdargs branches rebuild it.
                    string[] array = null;

                    // More than three pieces means a multi-value switch, so the values are
                    // gathered into array and argval stays null. One value can also arrive as two
                    // pieces ("svr", "", "x" from a double space), and then argval is the last
                    // piece.
                    if (val.Length > 3)
                    {
                        List<string> valueslist = new List<string>();
                        for (int i = 1; i < val.Length; i++)
                        {
                            // Empty words produced by repeated spaces are skipped, so they never
                            // become list entries.
                            if (val[i] != null && val[i].Trim() != "")
                            {
                                // Quotes and commas are trimmed only at the ends of each word.
                                // Example: the pieces "'V1',", "'V2'," and "'V3'" become V1, V2
                                // and V3.
                                valueslist.Add(val[i].Trim('\'', ','));
                            }
                        }
                        array = valueslist.ToArray();
                    }
                    else if (val.Length > 1)
                    {
                        // Only the last piece is kept, so "mpdir C:\My Dir" gives argval "Dir".
                        // With exactly three pieces the middle one is dropped.
                        argval = val[val.Length - 1];
                    }

                    // Switch names match case-insensitively. Both the short and the long spelling
                    // of each switch map to the same field.
                    argname = argname.ToLower();
                    // Value switches act only when argval is non-null. A multi-word value goes
                    // into array instead, so such a switch is silently ignored.
                    if (argname == "svr".ToLower() || argname == "Server".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            // Every single quote is removed, inner ones included. "'HOST1'"
                            // becomes "HOST1".
                            argval = argval.Replace("'", "");
                            // A later svr switch overwrites this value. The host-name default is
                            // kept only when no svr switch carries a value.
                            cgVerifyRequesFromJob.m_strServer = argval;
                        }
                    }
                    else if (argname == "verInst".ToLower() || argname == "VerifyServerInstance".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Becomes the second field of the packed Description at the end of
                            // this method.
                            cgVerifyRequesFromJob.m_strVerifyServerInstance = argval;
                        }
                    }
                    else if (argname == "attdb".ToLower() || argname == "AttachDB".ToLower())
                    {
                        // Flag switches are set only when no value follows. "attdb x" leaves the
                        // flag false.
                        if (
                            argval == null)
                        {
                            cgVerifyRequesFromJob.m_bAttachDB = true;
                        }
                    }
                    else if (argname == "updmir".ToLower() || argname == "UpdateMirror".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            cgVerifyRequesFromJob.m_bUpdateMirror = true;
                        }
                    }
                    else if (argname == "verdest".ToLower() || argname == "VerDestVolume".ToLower())
                    {
                        // Unlike the backup parser, here verdest needs a value before it sets the
                        // flag.
                        if (
                            argval != null)
                        {
                            // This flag later turns on VerifyOnSnapMirror_Destination on the built
                            // policy.
                            cgVerifyRequesFromJob.bVerifyOnDestVols = true;
                        }
                    }
                    else if (argname == "vermirror".ToLower() || argname == "VerifyOnDestVolumes".ToLower())
                    {
                        if (
                            argval == null)
                        {
                        }
                    }
                    else if (argname == "mgmt".ToLower() || argname == "ManagementGroup".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgVerifyRequesFromJob.m_strManagementGroup = argval;
                        }
                    }
                    else if (argname == "mpdir".ToLower() || argname == "MountPointDir".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Becomes the third field of the packed Description, which
                            // getVerificationServerDetail reads back as the mount point.
                            cgVerifyRequesFromJob.m_strMountPointDir = argval;
                        }
                    }
                    else if (argname == "mp".ToLower() || argname == "UseMountPoint".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            cgVerifyRequesFromJob.m_bUseMountPoint = true;
                        }
                    }
                    else if (argname == "drvavail".ToLower() || argname == "UseDriveAvailable".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            // Adds the fourth "|True" field to the Description, which
                            // getVerificationServerDetail reads as drive availability.
                            cgVerifyRequesFromJob.m_bUseDrvAvail = true;
                        }
                    }
                    else if (argname == "arch".ToLower() || argname == "ArchiveBackup".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            cgVerifyRequesFromJob.bArchiveBackup = true;
                        }
                    }
                    else if (argname == "verarch".ToLower() || argname == "VerifyArchiveBackup".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            // Together with verdest, this flag turns on
                            // VerifyOnSnapMirror_Destination when the policy is built.
                            cgVerifyRequesFromJob.bArchiveVerify = true;
                        }
                    }
                    else if (argname == "archret".ToLower() || argname == "ArchivedBackupRetention".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Stored as given, minus its quotes. Unlike the backup parser, this
                            // one does not map the smsql_ names to policy labels.
                            cgVerifyRequesFromJob.strRemoteRetention = argval;
                        }
                    }
                    else if (argname == "ag".ToLower() || argname == "AvailabilityGroup".ToLower())
                    {
                        if (
                           argval != null)
                        {
                            // The cleaned value is not stored, so these availability-group
                            // switches have no effect on the result.
                            argval = argval.Replace("'", "");
                        }
                    }
                    else if (argname == "bp".ToLower() || argname == "BackupPriority".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                        }
                    }
                    else if (argname == "prm".ToLower() || argname == "Primary".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            cgVerifyRequesFromJob.m_bPrimary = true;
                        }
                    }
                    else if (argname == "sec".ToLower() || argname == "Secondary".ToLower())
                    {
                        if (
                           argval == null)
                        {
                            cgVerifyRequesFromJob.m_bSecondary = true;
                        }
                    }
                    else if (argname == "preferbkReplica".ToLower() || argname == "PreferredBackupReplica".ToLower())
                    {
                        if (
                          argval == null)
                        {
                            cgVerifyRequesFromJob.m_bPreferredBackupReplica = true;
                        }
                    }
                    else if (argname == "cmd".ToLower() || argname == "PostCommand".ToLower())
                    {
                        // cmd and precmd only create an empty command object. Its path, arguments
                        // and host come from their own switches, which also create the object when
                        // it is missing, so the switches may appear in any order.
                        if (
                         argval == null && cgVerifyRequesFromJob.m_RunCmdPost == null)
                        {
                            cgVerifyRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
                        }
                    }
                    else if (argname == "RunCommand".ToLower() || argname == "PostCommandPath".ToLower())
                    {
                        if (
                          argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Created on demand, so the path switch works without a preceding cmd
                            // switch. An existing object is reused, which keeps any fields set by
                            // earlier switches.
                            if (cgVerifyRequesFromJob.m_RunCmdPost == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
                            }
                            cgVerifyRequesFromJob.m_RunCmdPost.m_strPath = argval;
                        }
                    }
                    else if (argname == "cmdargs".ToLower() || argname == "PostCommandArguments".ToLower())
                    {
                        // Unlike the other value switches, every non-empty word after the name is
                        // joined back with single spaces, so multi-word arguments survive.
                        // Example: the pieces "cmdargs", "-x" and "'y'" give "-x y". With only the
                        // name, argval stays null and nothing changes.
                        if (val.Length > 1) argval = String.Join(" ", val.Skip(1).Where(s => s != null && s.Trim() != "").Select(s => s.Trim('\'', ',')));
                        if (
                          argval != null)
                        {
                            argval = argval.Replace("'", "");
                            if (cgVerifyRequesFromJob.m_RunCmdPost == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
                            }
                            cgVerifyRequesFromJob.m_RunCmdPost.m_strArgs = argval;
                        }
                    }
                    else if (argname == "cmdsvr".ToLower() || argname == "PostCommandHost".ToLower())
                    {
                        if (
                         argval != null)
                        {
                            argval = argval.Replace("'", "");
                            if (cgVerifyRequesFromJob.m_RunCmdPost == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
                            }
                            cgVerifyRequesFromJob.m_RunCmdPost.m_strHost = argval;
                        }
                    }
                    else if (argname == "precmd".ToLower() || argname == "PreCommand".ToLower())
                    {
                        if (
                          argval == null && cgVerifyRequesFromJob.m_RunCmdPre == null)
                        {
                            // Only created when absent, so a precmd after precmdpath keeps the
                            // path already set.
                            cgVerifyRequesFromJob.m_RunCmdPre = new SMSQLRunCmd();
                        }
                    }
                    else if (argname == "precmdpath".ToLower() || argname == "PreCommandPath".ToLower())
                    {
                        if (
                          argval != null)
                        {
                            argval = argval.Replace("'", "");
                            if (cgVerifyRequesFromJob.m_RunCmdPre == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPre = new SMSQLRunCmd();
                            }
                            // Only the last word of the value survives the split, so a path with
                            // one space keeps only its second word.
                            cgVerifyRequesFromJob.m_RunCmdPre.m_strPath = argval;
                        }
                    }
                    else if (argname == "precmdargs".ToLower() || argname == "PreCommandArguments".ToLower())
                    {

                        // valueslist.ToArray never returns null, so the block below always runs.
                        // An empty argument list sets m_strArgs to "".
                        List<string> valueslist = new List<string>();
                        for (int i = 1; i < val.Length; i++)
                        {
                            if (val[i] != null && val[i].Trim() != "")
                            {
                                valueslist.Add(val[i].Trim('\'', ','));

                            }
                        }
                        array = valueslist.ToArray();

                        if (array != null)
                        {
                            // Example: the pieces "precmdargs", "'/q'" and "x" build the list /q
                            // and x, and m_strArgs becomes "/q x".
                            argval = String.Join(" ", array);
                            argval = argval.Replace("'", "");
                            if (cgVerifyRequesFromJob.m_RunCmdPre == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPre = new SMSQLRunCmd();
                            }
                            cgVerifyRequesFromJob.m_RunCmdPre.m_strArgs = argval;
                        }
                    }
                    else if (argname == "precmdhost".ToLower() || argname == "PreCommandHost".ToLower())
                    {
                        // This reads array when there are three or more value words, joining
                        // them with spaces. Otherwise the single value in argval is used.
                        if (
                         array != null || argval != null)
                        {
                            // Example: with the pieces "precmdhost", "a", "b" and "c", the host
                            // becomes "a b c". With only "precmdhost", "a" and "b", just argval
                            // "b" is used.
                            argval = array != null ? String.Join(" ", array) : argval;
                            argval = argval.Replace("'", "");
                            if (cgVerifyRequesFromJob.m_RunCmdPre == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPre = new SMSQLRunCmd();
                            }
                            cgVerifyRequesFromJob.m_RunCmdPre.m_strHost = argval;
                        }
                    }
                    else if (argname == "postcmd".ToLower() || argname == "PostCommand".ToLower())
                    {
                        if (
                         argval == null && cgVerifyRequesFromJob.m_RunCmdPost == null)
                        {
                            cgVerifyRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
                        }
                    }
                    else if (argname == "postcmdpath".ToLower() || argname == "PostCommandPath".ToLower())
                    {
                        if (
                         argval != null)
                        {
                            argval = argval.Replace("'", "");
                            if (cgVerifyRequesFromJob.m_RunCmdPost == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
                            }
                            cgVerifyRequesFromJob.m_RunCmdPost.m_strPath = argval;
                        }
                    }
                    else if (argname == "postcmdargs".ToLower() || argname == "PostCommandArguments".ToLower())
                    {
                        // Only postcmdargs reaches this list-building version, because
                        // PostCommandArguments is matched by the cmdargs branch above. Both join
                        // every non-empty word after the name.
                        List<string> valueslist = new List<string>();
                        for (int i = 1; i < val.Length; i++)
                        {
                            if (val[i] != null && val[i].Trim() != "")
                            {
                                valueslist.Add(val[i].Trim('\'', ','));
                            }
                        }
                        array = valueslist.ToArray();

                        if (array != null)
                        {
                            argval = String.Join(" ", array);
                            argval = argval.Replace("'", "");
                            if (cgVerifyRequesFromJob.m_RunCmdPost == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
                            }

                            cgVerifyRequesFromJob.m_RunCmdPost.m_strArgs = argval;
                        }
                    }
                    else if (argname == "bkno".ToLower() || argname == "BackupNo".ToLower())
                    {
                        if (
                         argval != null)
                        {
                            // Convert.ToInt32 throws FormatException on a non-numeric count.
                            // Quotes are not stripped first, so "'3'" also fails.
                            cgVerifyRequesFromJob.m_nVerBkups = Convert.ToInt32(argval);
                        }
                    }
                    else if (argname == "postcmdhost".ToLower() || argname == "PostCommandHost".ToLower())
                    {
                        if (
                         argval != null)
                        {
                            // Only postcmdhost reaches here, since PostCommandHost is matched by
                            // the cmdsvr branch above.
                            argval = argval.Replace("'", "");
                            if (cgVerifyRequesFromJob.m_RunCmdPost == null)
                            {
                                cgVerifyRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
                            }
                            cgVerifyRequesFromJob.m_RunCmdPost.m_strHost = argval;
                        }
                    }
                }
            }


            // Built only after every token has been read, so switch order has no effect on the
            // result beyond the last value winning.
            SmVerificationPolicy VerPolicy = new SmVerificationPolicy();

            // The same object is used through its base type. The base-type assignments and the
            // verification-type assignments both land on VerPolicy.
            SmPolicy Policy = VerPolicy;
            // Host is always the local DNS host name, even when a svr switch named another server.
            // That server goes only into the Description.
            Policy.Host = System.Net.Dns.GetHostName();

            Policy.PolicyType = SmPolicyType.Verification;

            VerPolicy.PolicyType = SmPolicyType.Verification;
            // Taken from the bkno switch, or the SMSQLVerifyData default when no bkno value
            // appeared.
            VerPolicy.NumBackups = cgVerifyRequesFromJob.m_nVerBkups;

            // Either verifying on the destination volumes or verifying the archive turns on
            // verification at the mirror destination.
            if (cgVerifyRequesFromJob.bVerifyOnDestVols || cgVerifyRequesFromJob.bArchiveVerify)
            {
                // Otherwise left at its default. This method never sets it to false.
                VerPolicy.VerifyOnSnapMirror_Destination = true;
            }
            // Runs before the copy below. The commands are passed by ref, so this call may replace
            // them or set them to null, and the checks that follow must use its result.
            mapAndValidatePrePostScriptArguments(ref cgVerifyRequesFromJob.m_RunCmdPre, ref cgVerifyRequesFromJob.m_RunCmdPost);

            // When the pre command is null after mapping, the policy's pre-script fields are left
            // unset.
            if (cgVerifyRequesFromJob.m_RunCmdPre != null)
            {
                Policy.PreScriptArguments = cgVerifyRequesFromJob.m_RunCmdPre.m_strArgs;
                Policy.PreScriptPath = cgVerifyRequesFromJob.m_RunCmdPre.m_strPath;
            }
            if (cgVerifyRequesFromJob.m_RunCmdPost != null)
            {
                Policy.PostScriptArguments = cgVerifyRequesFromJob.m_RunCmdPost.m_strArgs;
                Policy.PostScriptPath = cgVerifyRequesFromJob.m_RunCmdPost.m_strPath;
            }

            // The DBCC options come only from the class-level settings, not from the job's
            // switches. Without those settings they keep their defaults.
            if (_VerificationSettings != null)
            {
                // Copied as a block, so either all five options come from the settings or none do.
                VerPolicy.DBCC_AllErrMsg = _VerificationSettings.DBCC_AllErrMsg;
                VerPolicy.DBCC_NoIndex = _VerificationSettings.DBCC_NoIndex;
                VerPolicy.DBCC_NoInfoMsg = _VerificationSettings.DBCC_NoInfoMsg;
                VerPolicy.DBCC_PhyOnly = _VerificationSettings.DBCC_PhyOnly;
                VerPolicy.DBCC_TabLock = _VerificationSettings.DBCC_TabLock;
            }
            // The description packs "server|instance|mount point" for getVerificationServerDetail
            // to split later, with a fourth field when the next available drive is used instead.
            Policy.Description = cgVerifyRequesFromJob.m_strServer + "|" + cgVerifyRequesFromJob.m_strVerifyServerInstance + "|" + cgVerifyRequesFromJob.m_strMountPointDir + (cgVerifyRequesFromJob.m_bUseDrvAvail ? "|True" : "");
            // Local time supplies the name suffix.
            System.DateTime now = System.DateTime.Now;
            // The time-stamp suffix keeps names unique between calls. Fields are not zero-padded,
            // so 1_2_3 and similar names can collide across different dates. Example: 2_5 at 1:23
            // could read like 25 at 12:3 only when fields are run together, and here the "_"
            // separators prevent that.
            string PolicyName = now.Year + "_" + now.Month + "_" + now.Day + "_" + now.Hour + "_" +
                                now.Minute + "_" + now.Second + "_" + now.Millisecond;

            // Environment.MachineName is the NetBIOS name, which can differ in case or length from
            // the DNS host name used for Host above.
            VerPolicy.Name = System.Environment.MachineName + "-ProposedVerifyPolicy-" + PolicyName;

            return VerPolicy;
        }

        /// <summary>
        /// Rebuilds a verification server from a "|"-separated Description. It returns null when
        /// the description is empty or has fewer than three fields.
        /// </summary>
        private SmVerificationServer getVerificationServerDetail(SmVerificationPolicy smVerificationPolicy)
        {
            // Stays null on every path that does not build a server, so callers must check the
            // result.
            SmVerificationServer smVerificationServer = null;
            // A null Description also takes the skip path, since IsNullOrEmpty covers both cases.
            // A null policy argument throws NullReferenceException here.
            if (!string.IsNullOrEmpty(smVerificationPolicy.Description))
            {
                // Split keeps empty fields, so "H||" gives three fields and a server with an empty
                // group and an empty mount point.
                string[] sValues = smVerificationPolicy.Description.Split(new char[] { '|' });
                string verifyHost = string.Empty;
                string mangementGroup = string.Empty;
                string mountPoint = string.Empty;
                bool driveAvail = false;
                // With three fields the third field is the mount point. With four or more fields,
                // drive availability is set instead and the mount point stays empty.
                if (sValues.Length > 2)
                {
                    verifyHost = sValues[0];
                    mangementGroup = sValues[1];
                    // Example: "H|I|C:\mp" gives mount point C:\mp. "H|I|C:\mp|True" gives
                    // driveAvail true and an empty mount point. The text of the fourth field is
                    // not checked, so any fourth field counts.
                    if (sValues.Length == 3)
                    {
                        mountPoint = sValues[2];
                    }
                    else
                    {
                        driveAvail = true;
                    }

                    // Reached only with at least three fields. "H|I" has two fields and yields
                    // null.
                    smVerificationServer = new SmVerificationServer();
                    smVerificationServer.Host = verifyHost;
                    // The second Description field, which GetPolicyFromAVerificationJob writes
                    // from the verify instance, becomes VerificationServerName here.
                    smVerificationServer.VerificationServerName = mangementGroup;
                    // Each server built here is limited to one job at a time, and its plugin runs
                    // on the same host as the server.
                    smVerificationServer.MaxJobCount = 1;
                    smVerificationServer.MountPointDir = mountPoint;
                    smVerificationServer.MountUseDrvAvail = driveAvail;
                    smVerificationServer.VerifySvrPlugin = new SmPluginInfo();
                    smVerificationServer.VerifySvrPlugin.HostName = smVerificationServer.Host;
                    // The plugin code is fixed to SMSQL for every server built here.
                    smVerificationServer.VerifySvrPlugin.PluginCode = SmPluginCode.SMSQL;
                }
            }
            return smVerificationServer;
        }

        /// <summary>
        /// Reads a backup job's verification switches into the shared backup data: the verify flag,
        /// instance, mount-point options, verification server login and password, attach flag and
        /// DBCC before and after flags. It tokenizes the same way as the other parsers and ignores
        /// every other switch.
        /// </summary>
        private void GetVerificationDetailsFromBackupJob(string[] commandTokenValueDictionary, ref SMSQLBackupData cgBackupRequesFromJob)
        {
            // Starts at index 2, so the first two tokens are never read as switches.
            for (int karg = 2; karg < commandTokenValueDictionary.Length; karg++)
            {
                string argname = null;
                string argval = null;

                argname = commandTokenValueDictionary[karg];
                if (argname != null)
                {
                    argname = argname.Trim();
                    if (argname.StartsWith("-") || argname.StartsWith("–"))
                    {
                        argname = argname.Substring(1);
                    }

                    // Same split rule as the verification parser. Only values of one or two words
                    // reach argval, and with two words the first is dropped.
                    string[] val = argname.Split(' ');
                    argname = val[0];
                    string[] array = null;

                    if (val.Length > 3)
                    {
                        List<string> valueslist = new List<string>();
                        for (int i = 1; i < val.Length; i++)
                        {
                            if (val[i] != null && val[i].Trim() != "")
                            {
                                valueslist.Add(val[i].Trim('\'', ','));
                            }
                        }
                        array = valueslist.ToArray();
                    }
                    else if (val.Length > 1)
                    {
                        argval = val[val.Length - 1];
                    }

                    argname = argname.ToLower();
                    // Flag switches set true only when no value follows. They are never set back
                    // to false, so a repeated switch changes nothing.
                    if (argname == "ver".ToLower() || argname == "Verify".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            // "ver" alone sets verify, while "ver x" leaves it unchanged.
                            cgBackupRequesFromJob.m_bVerify = true;
                        }
                    }
                    else if (
                            argname == "verInst".ToLower() || argname == "VerifyServerInstance".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgBackupRequesFromJob.m_strVerifyServerInstance = argval;
                        }
                    }
                    else if (
                            argname == "mp".ToLower() || argname == "UseMountPoint".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            cgBackupRequesFromJob.m_bUseMountPoint = true;
                        }
                    }
                    else if (
                            argname == "mpdir".ToLower() || argname == "MountPointDir".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgBackupRequesFromJob.m_strMountPointDir = argval;
                        }
                    }
                    else if (
                            argname == "drvavail".ToLower() || argname == "UseDriveAvailable".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            // Sets only the backup-side flag. This method packs no Description.
                            cgBackupRequesFromJob.m_bUseDrvAvail = true;
                        }
                    }
                    else if (
                            argname == "verlogin".ToLower() || argname == "VerSvrLogin".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgBackupRequesFromJob.m_strMountServerLogin = argval;
                        }
                    }
                    else if (
                            argname == "verpwd".ToLower() || argname == "VerSvrPassword".ToLower())
                    {
                        if (
                            argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // The login and password lose their quotes like any other value. A
                            // password with one space keeps only its second word, and one with
                            // more spaces is not stored at all.
                            cgBackupRequesFromJob.m_strMountServerPassword = argval;
                        }
                    }
                    else if (
                            argname == "attdb".ToLower() || argname == "AttachDB".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            cgBackupRequesFromJob.m_bAttachDatabase = true;
                        }
                    }
                    else if (
                            argname == "dbccbf".ToLower() || argname == "RunDBCCBefore".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            cgBackupRequesFromJob.m_bRunLiveDBCCBefore = true;
                        }
                    }
                    else if (
                            argname == "dbccaf".ToLower() || argname == "RunDBCCAfter".ToLower())
                    {
                        if (
                            argval == null)
                        {
                            cgBackupRequesFromJob.m_bRunLiveDBCCAfter = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the retention switches. A bad number throws: int.Parse and float.Parse use the
        /// current culture, so "1.5" fails where the comma is the decimal separator. A later repeat
        /// of a switch overwrites the earlier one.
        /// </summary>
        private void GetRetentionDetailsFromBackupJob(string[] commandTokenValueDictionary, ref SMSQLBackupData cgBackupRequesFromJob)
        {
            // Same tokenizing as the other backup parsers, starting at index 2.
            for (int karg = 2; karg < commandTokenValueDictionary.Length; karg++)
            {
                string argname = null;
                string argval = null;

                argname = commandTokenValueDictionary[karg];
                if (argname != null)
                {
                    argname = argname.Trim();
                    if (argname.StartsWith("-") || argname.StartsWith("–"))
                    {
                        argname = argname.Substring(1);
                    }

                    string[] val = argname.Split(' ');
                    argname = val[0];
                    string[] array = null;

                    if (val.Length > 3)
                    {
                        List<string> valueslist = new List<string>();
                        for (int i = 1; i < val.Length; i++)
                        {
                            if (val[i] != null && val[i].Trim() != "")
                            {
                                valueslist.Add(val[i].Trim('\'', ','));
                            }
                        }
                        array = valueslist.ToArray();
                    }
                    else if (val.Length > 1)
                    {
                        argval = val[val.Length - 1];
                    }

                    argname = argname.ToLower();
                    // Each count or day switch stores a value only when one follows. A bare
                    // "rtbackups" leaves the count unchanged.
                    if (argname == "rtbackups".ToLower() || argname == "RetainBackups".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Quotes are stripped first so that "'5'" parses as 5.
                            cgBackupRequesFromJob.m_nRetainBackups = int.Parse(argval);
                        }
                    }
                    else if (
                            argname == "rtsharebackups".ToLower() || argname == "RetainShareBackups".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Same quote-then-parse rule, so "'7'" gives 7. An empty quoted value
                            // "''" becomes an empty string, and int.Parse throws FormatException
                            // on it.
                            cgBackupRequesFromJob.m_nRetainShareBackups = int.Parse(argval);
                        }
                    }
                    else if (
                            argname == "rtsifsnap".ToLower() || argname == "RetainSnapofSnapInfo".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgBackupRequesFromJob.m_nRetainSnapofSnapInfo = int.Parse(argval);

                        }
                    }
                    else if (
                           argname == "rtsifsnapdays".ToLower() || argname == "RetainSnapofSnapInfoDays".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Day values are fractional. "'0.5'" gives 0.5 where the period is the
                            // decimal separator.
                            cgBackupRequesFromJob.m_fRetainDaysSnapofSnapInfo = float.Parse(argval);
                        }
                    }
                    else if (
                            argname == "rubackups".ToLower() || argname == "RetainUtmBackups".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgBackupRequesFromJob.RetainUtmBackups = int.Parse(argval);
                        }
                    }
                    else if (
                            argname == "rudays".ToLower() || argname == "RetainUtmDays".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgBackupRequesFromJob.RetainUtmDays = float.Parse(argval);
                        }
                    }
                    else if (
                            argname == "rtdays".ToLower() || argname == "RetainBackupDays".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Parsed as float like the other day switches, so "1.5" keeps its
                            // fraction under a culture that uses the period.
                            cgBackupRequesFromJob.m_nRetainDays = float.Parse(argval);
                        }
                    }
                    else if (
                            argname == "rtsharedays".ToLower() || argname == "RetainShareBackupDays".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgBackupRequesFromJob.m_nRetainShareDays = float.Parse(argval);
                        }
                    }
                    else if (
                            argname == "noutm".ToLower() || argname == "NoRetainUTM".ToLower())
                    {
                        if (argval == null)
                        {
                            // A value after noutm, such as "noutm yes", leaves m_bNoRetUTM
                            // unchanged.
                            cgBackupRequesFromJob.m_bNoRetUTM = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the vault, archive and mirror switches from index 2 onward into the backup data.
        /// </summary>
        private void GetSnapVaultSnapMirroreDetailsFromBackupJob(string[] commandTokenValueDictionary, ref SMSQLBackupData cgBackupRequesFromJob)
        {
            // Same tokenizing as the other backup parsers, starting at index 2, so switch order
            // within the job does not matter here.
            for (int karg = 2; karg < commandTokenValueDictionary.Length; karg++)
            {
                string argname = null;
                string argval = null;

                argname = commandTokenValueDictionary[karg];
                if (argname != null)
                {
                    argname = argname.Trim();
                    if (argname.StartsWith("-") || argname.StartsWith("–"))
                    {
                        argname = argname.Substring(1);
                    }

                    string[] val = argname.Split(' ');
                    argname = val[0];
                    string[] array = null;

                    if (val.Length > 3)
                    {
                        List<string> valueslist = new List<string>();
                        for (int i = 1; i < val.Length; i++)
                        {
                            if (val[i] != null && val[i].Trim() != "")
                            {
                                valueslist.Add(val[i].Trim('\'', ','));
                            }
                        }
                        array = valueslist.ToArray();
                    }
                    else if (val.Length > 1)
                    {
                        argval = val[val.Length - 1];
                    }

                    argname = argname.ToLower();
                    if (argname == "vset".ToLower() || argname == "VaultSet".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            cgBackupRequesFromJob.m_VaultSet = argval;
                        }
                    }
                    else if (
                           argname == "arch".ToLower() || argname == "ArchiveBackup".ToLower())
                    {
                        if (argval == null)
                        {
                            // arch and verarch are read here for backup jobs and in
                            // GetPolicyFromAVerificationJob for verification jobs, with the same
                            // rule that no value may follow.
                            cgBackupRequesFromJob.bArchiveBackup = true;
                        }
                    }
                    else if (
                            argname == "verarch".ToLower() || argname == "VerifyArchiveBackup".ToLower())
                    {
                        if (argval == null)
                        {
                            cgBackupRequesFromJob.bArchiveVerify = true;
                        }
                    }
                    else if (
                            argname == "archret".ToLower() || argname == "ArchivedBackupRetention".ToLower())
                    {
                        if (argval != null)
                        {
                            argval = argval.Replace("'", "");
                            // Archive retention names are mapped to policy labels. Example:
                            // "smsql_daily" becomes "Daily" and "Unlimited" becomes "One Time".
                            // Any other value is kept unchanged, without quotes.
                            if (argval.Equals("Unlimited", StringComparison.CurrentCultureIgnoreCase))
                            {
                                cgBackupRequesFromJob.strRemoteRetention = "One Time";
                            }
                            else if (argval.Equals("smsql_daily", StringComparison.CurrentCultureIgnoreCase))
                            {
                                cgBackupRequesFromJob.strRemoteRetention = "Daily";
                            }
                            else if (argval.Equals("smsql_hourly", StringComparison.CurrentCultureIgnoreCase))
                            {
                                cgBackupRequesFromJob.strRemoteRetention = "Hourly";
                            }
                            else if (argval.Equals("smsql_weekly", StringComparison.CurrentCultureIgnoreCase))
                            {
                                cgBackupRequesFromJob.strRemoteRetention = "Weekly";
                            }
                            else if (argval.Equals("smsql_monthly", StringComparison.CurrentCultureIgnoreCase))
                            {
                                cgBackupRequesFromJob.strRemoteRetention = "Monthly";
                            }
                            else
                            {
                                cgBackupRequesFromJob.strRemoteRetention = argval;
                            }
                        }
                    }
                    else if (
                           argname == "verdest".ToLower() || argname == "VerDestVolume".ToLower())
                    {
                        // Unlike the verification parser, here verdest sets the flag only when no
                        // value follows.
                        if (argval == null)
                        {
                            cgBackupRequesFromJob.bVerifyOnDestVols = true;
                        }
                    }
                    else if (
                            argname == "vermirror".ToLower() || argname == "VerifyOnDestVolumes".ToLower())
                    {
                        // Only a list of three or more values reaches array. One or two volumes
                        // arrive as argval and are ignored here.
                        if (array != null)
                        {
                            // The stored array holds the trimmed volume words. The pieces
                            // "vermirror", "'V1',", "'V2'," and "'V3'" give V1, V2 and V3.
                            cgBackupRequesFromJob.lstVerifyDestVols = array;
                        }
                    }
                    else if (
                            argname == "updmir".ToLower() || argname == "UpdateMirror".ToLower())
                    {
                        if (argval == null)
                        {
                            // The same switch as updmir in the verification parser, but stored on
                            // the backup data.
                            cgBackupRequesFromJob.m_bUpdateMirror = true;
                        }
                    }
                }
            }
        }
    }
}

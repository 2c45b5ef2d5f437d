/*
 * Turns the tokenized command line of a backup job into the data the migrator needs: a backup
 * request and protection groups. GetBackupTypeDetailsFromBackupJob matches each switch token and
 * fills an SMSQLBackupData in place. GetDatasetFromJob builds a group from a "-d"
 * instance/database list, or from all qualifying instances when no such token exists, and then
 * settles its host from FCI ownership. GetDatasetFromAGJob builds a group from an "-ag" list,
 * using getAGFromDiscovery to look up each name. The class's discovered-instance and FCI lists are
 * read here but not set, while host fields on the discovered objects are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldaLor.SmSqlSMO;
using SMCoreContracts;
using System.Net;
using SnapMgrContracts;
using SnapMgrHelper;
namespace GaldaLor.SnapManager.SmSqlMigrator
{
public partial class SqlMigrationManager
{
/// <summary>
/// Starts at index 2, so the first two tokens are never read as switches. Each token is one switch
/// with its values, such as "-svr 'HOST1'". The switch name is matched case-insensitively against a
/// short and a long form. The first matching branch in the chain wins, and unknown switches are
/// ignored. The request is passed by ref and updated in place.
/// </summary>
private void GetBackupTypeDetailsFromBackupJob(string[] commandTokenValueDictionary, ref SMSQLBackupData cgBackupRequesFromJob)
{
// Defaults the server to this machine's name; a -svr or -Server token overrides it.
cgBackupRequesFromJob.m_strServer = Dns.GetHostName();
// Both command objects start out null and are created lazily by the first switch that needs one,
// so a job with no command switches leaves both null.
cgBackupRequesFromJob.m_RunCmdPost = null;
cgBackupRequesFromJob.m_RunCmdPre = null;
//populate cgBackupRequesFromJob with parameters specified
for (int i = 2; i < commandTokenValueDictionary.Length; i++)
{
string szT;
// szValue is reset for each token, so a value from an earlier switch never reaches a later flag
// check.
string szValue = null;
szT = commandTokenValueDictionary[i];
if (szT == null) continue;
szT = szT.Trim();

// Only one leading hyphen or en dash is removed.
if (szT.StartsWith("-") || szT.StartsWith("–")) // Handle "-" and "–"
szT = szT.Substring(1);

// Pieces after the first are the values; splitting on single spaces leaves empty pieces wherever
// spaces repeat.
string[] sToken = szT.Split( new char[] { ' ' } );
szT = sToken[0];
string[] szValueArray = null;
// More than three pieces give a cleaned array (empty pieces dropped, quotes and commas trimmed
// from the ends) and leave szValue null. Two or three pieces set szValue to the last piece only,
// so "m 'a' 'b'" yields "'b'". A bare switch leaves both null.
if( sToken.Length > 3 )
{
List<string> tempArray = new List<string>();
for( int j = 1; j < sToken.Length; j++ )
if( sToken[j] != null && sToken[j].Trim() != "" )
tempArray.Add( sToken[j].Trim( new char[] { '\'', ',' } ) );

szValueArray = tempArray.ToArray();
}
else if( sToken.Length > 1 )
{
szValue = sToken[sToken.Length - 1];
}

// Lowercasing here makes every comparison below case-insensitive.
szT = szT.ToLower();
if (szT == "svr".ToLower() || szT == "Server".ToLower())//Server
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
cgBackupRequesFromJob.m_strServer = szValue;
}
}
else if (szT == "g".ToLower() || szT == "FederatedGroups".ToLower())//Federated Group
{
if (szValueArray!=null)
{
cgBackupRequesFromJob.m_strFederatedGroups = szValueArray;
}
}
else if (szT == "lb".ToLower() || szT == "LogBkup".ToLower())//Log Backup
{
// Flag switches like this one are set only when no single value follows them: a bare "-lb" sets
// the flag, "-lb x" does not.
if (szValue == null)
{
cgBackupRequesFromJob.m_bDoTrnLogBkupAfrDbBkp = true;
}
}
else if (szT == "bksif".ToLower() || szT == "BkupSIF".ToLower())//Backup Snap Info
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bSnapofSnapInfo = true;
}
}
else if (szT == "mgmt".ToLower() || szT == "ManagementGroup".ToLower())//Management Group
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
cgBackupRequesFromJob.m_strManagementGroup = szValue;
}
}
else if ((szT == "cpylgbkshare".ToLower() || szT == "CopyLogBackupToShare".ToLower()) && szValue == null)//Copy Log Backup To Share
{
}
else if (szT == "m".ToLower() || szT == "Mark".ToLower())//Mark
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
cgBackupRequesFromJob.m_strMark = szValue;
}
}
else if (szT == "md".ToLower() || szT == "MarkDesc".ToLower())//Mark Desc
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
cgBackupRequesFromJob.m_strMarkDesc = szValue;
}
}
else if (szT == "attdb".ToLower() || szT == "AttachDB".ToLower())//Attach Database
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bAttachDatabase = true;
}
}
else if (szT == "lgbkonly".ToLower() || szT == "LogBkupOnly".ToLower())//Log Backup only
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bTransactionLogBackupOnly = true;
}
}
else if (szT == "ag".ToLower() || szT == "AvailabilityGroup".ToLower())//Availability Group
{
// Only the second piece is used, with quotes removed and split on commas, so "ag 'AG1,AG2'"
// becomes ["AG1","AG2"]. This replaces any array built above.
if (sToken.Length >= 2)
{
sToken[1] = sToken[1].Replace("'", "");
var ag = sToken[1].Split(new char[] { ',' }).ToList();
szValueArray = ag.ToArray();
}
if (szValueArray!=null)
{
cgBackupRequesFromJob.m_strAvailabilityGroups = szValueArray;
}
}
else if (szT == "prm".ToLower() || szT == "Primary".ToLower())//Primary
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bPrimary = true;
}
}
else if (szT == "sec".ToLower() || szT == "Secondary".ToLower())//Secondary
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bSecondary = true;
}
}
else if (szT == "bp".ToLower() || szT == "BackupPriority".ToLower())//Backup Priority
{
// Value pieces are joined with no separator, so spaces around commas vanish: "bp 1, 2, 3" becomes
// "1,2,3" and then [1,2,3]. A value with no comma, such as "5", is ignored, and a non-numeric part
// makes int.Parse throw FormatException.
if (sToken.Length > 1) szValue = string.Join("", sToken, 1, sToken.Length - 1);
if (szValue != null && szValue.Contains(","))
{
string[] priorityParts = szValue.Split(new char[] { ',' });
int[] iValue = new int[priorityParts.Length];
for (int j = 0; j < priorityParts.Length; j++)
{
iValue[j] = int.Parse(priorityParts[j]);
}
cgBackupRequesFromJob.m_nBackupPriority = iValue;
}
}
else if (szT == "cpyonly".ToLower() || szT == "CopyOnly".ToLower())//Copy Only
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bCopyOnly = true;
}
}
else if (szT == "preferbkReplica".ToLower() || szT == "PreferredBackupReplica".ToLower())//Preferred Backup Replica
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bPreferredBackupReplica = true;
}
}
else if (szT == "cpyonlylgBk".ToLower() || szT == "CopyOnlyLogBackup".ToLower())//Copy Only Log Backup
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bCopyOnlyLogBackup = true;
}
}
else if (szT == "cpylgbkshare".ToLower() || szT == "CopyLogBackupToShare".ToLower())//Copy Log Backup To Share
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
// Comparison ignores case; an unrecognised value leaves m_nCopyLogBackupToShare unchanged.
if (szValue.ToUpper() == "NOTHING_TOSHARE")
{
cgBackupRequesFromJob.m_nCopyLogBackupToShare = EnumBackupToShareType.NOTHING_TOSHARE;
}
else if (szValue.ToUpper() == "COPYLOG_TOSHARE")
{
cgBackupRequesFromJob.m_nCopyLogBackupToShare = EnumBackupToShareType.COPYLOG_TOSHARE;
}
else if (szValue.ToUpper() == "COPYLOG_TOSHARE_AGONLY")
{
cgBackupRequesFromJob.m_nCopyLogBackupToShare = EnumBackupToShareType.COPYLOG_TOSHARE_AGONLY;
}
else if (szValue.ToUpper() == "LOG_TOSHARE_ONLY")
{
cgBackupRequesFromJob.m_nCopyLogBackupToShare = EnumBackupToShareType.LOG_TOSHARE_ONLY;
}
}
}
else if (szT == "bp".ToLower() || szT == "BackupPriority".ToLower())//Backup Priority
{
if (szValueArray != null)
{
List<int> tempArray = new List<int>();
foreach (string s in szValueArray)
tempArray.Add(int.Parse(s));
cgBackupRequesFromJob.m_nBackupPriority = tempArray.ToArray();
}
}
else if (szT == "truncLog".ToLower() || szT == "TruncateSqlLog".ToLower())//TruncateSqlLog
{
// Both truncate switches set m_bTruncateSqlLog; the suffixed flag records which spelling was
// given.
if (szValue == null)
{
cgBackupRequesFromJob.m_bTruncateSqlLog = true;
cgBackupRequesFromJob.m_bTruncateSqlLog_ver52 = true;
}
}
else if (szT == "trlog".ToLower() || szT == "TruncateLogs".ToLower())//TruncateLogs
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bTruncateSqlLog = true;
cgBackupRequesFromJob.m_bTruncateSqlLog_ver51 = true;
}
}
else if (szT == "cl".ToLower() || szT == "ClusterAware".ToLower())//ClusterAware
{
if (szValue == null)
{
cgBackupRequesFromJob.m_bMSCS = true;
}
}
else if (szT == "usr".ToLower() || szT == "UserName".ToLower())//UserName
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
cgBackupRequesFromJob.m_strUserName = szValue;
}
}
else if (szT == "pwd".ToLower() || szT == "Password".ToLower())//Password
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
cgBackupRequesFromJob.m_strPassword = szValue;
}
}
else if (szT == "cmd".ToLower() || szT == "PostCommand".ToLower())//PostCommand
{
// A bare command switch only makes sure the post-command object exists; path, arguments and host
// come from their own switches, in any order.
if (szValue == null)
{
if (cgBackupRequesFromJob.m_RunCmdPost == null) cgBackupRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
}
}
else if (szT == "RunCommand".ToLower() || szT == "PostCommandPath".ToLower())//PostCommandPath
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
if (cgBackupRequesFromJob.m_RunCmdPost == null) cgBackupRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPost.m_strPath = szValue;
}
}
else if (szT == "cmdargs".ToLower() || szT == "PostCommandArguments".ToLower())//PostCommandArguments
{
// Every value piece is kept, trimmed of quotes and commas and joined with single spaces, so
// "cmdargs /a /b" stores "/a /b".
if (sToken.Length > 1) szValue = string.Join(" ", sToken.Skip(1).Where(s => s != null && s.Trim() != "").Select(s => s.Trim(new char[] { '\'', ',' })));
if (szValue != null)
{
szValue = szValue.Replace("'", "");
if (cgBackupRequesFromJob.m_RunCmdPost == null) cgBackupRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPost.m_strArgs = szValue;
}
}
else if (szT == "cmdsvr".ToLower() || szT == "PostCommandHost".ToLower())//PostCommand Host
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
if (cgBackupRequesFromJob.m_RunCmdPost == null) cgBackupRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPost.m_strHost = szValue;
}
}
else if (szT == "precmd".ToLower() || szT == "PreCommand".ToLower())//PreCommand
{
if (szValue == null)
{
if (cgBackupRequesFromJob.m_RunCmdPre == null) cgBackupRequesFromJob.m_RunCmdPre = new SMSQLRunCmd();
}
}
else if (szT == "precmdpath".ToLower() || szT == "PreCommandPath".ToLower())//PreCommandPath
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
if (cgBackupRequesFromJob.m_RunCmdPre == null) cgBackupRequesFromJob.m_RunCmdPre = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPre.m_strPath = szValue;
}
}
else if (szT == "precmdargs".ToLower() || szT == "PreCommandArguments".ToLower())//PreCommandArguments
{
// The array is always built, so this branch always assigns; a bare "-precmdargs" still creates the
// pre-command object, with empty arguments.
List<string> temp = new List<string>();
for (int j = 1; j < sToken.Length; j++)
if (sToken[j] != null && sToken[j].Trim() != "")
temp.Add(sToken[j].Trim(new char[] { '\'', ',' }));
szValueArray = temp.ToArray();
if (szValueArray != null)
{
szValue = string.Join(" ", szValueArray);
szValue = szValue.Replace("'", "");

if (cgBackupRequesFromJob.m_RunCmdPre == null) cgBackupRequesFromJob.m_RunCmdPre = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPre.m_strArgs = szValue;
}
}
else if (szT == "precmdhost".ToLower() || szT == "PreCommandHost".ToLower())//PreCommand Host
{
// A single host name is taken as the only piece when szValueArray is null.
if (szValueArray == null && szValue != null) szValueArray = new string[] { szValue };
if (szValueArray != null)
{
// Several host pieces are stored as one space-separated string.
szValue = string.Join(" ", szValueArray);
szValue = szValue.Replace("'", "");

if (cgBackupRequesFromJob.m_RunCmdPre == null) cgBackupRequesFromJob.m_RunCmdPre = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPre.m_strHost = szValue;
}
}
else if (szT == "postcmd".ToLower() || szT == "PostCommand".ToLower())//PostCommand
{
// "postcmd" creates the post-command object the same way "cmd" does.
if (szValue == null)
{
if (cgBackupRequesFromJob.m_RunCmdPost == null) cgBackupRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
}
}
else if (szT == "postcmdpath".ToLower() || szT == "PostCommandPath".ToLower())//PostCommandPath
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
if (cgBackupRequesFromJob.m_RunCmdPost == null) cgBackupRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPost.m_strPath = szValue;
}
}
else if (szT == "postcmdargs".ToLower() || szT == "PostCommandArguments".ToLower())//PostCommandArguments
{
List<string> temp = new List<string>();
for (int j = 1; j < sToken.Length; j++)
if (sToken[j] != null && sToken[j].Trim() != "")
temp.Add(sToken[j].Trim(new char[] { '\'', ',' }));
szValueArray = temp.ToArray();
if (szValueArray != null)
{
szValue = string.Join(" ", szValueArray);
szValue = szValue.Replace("'", "");

if (cgBackupRequesFromJob.m_RunCmdPost == null) cgBackupRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPost.m_strArgs = szValue;
}
}
else if (szT == "postcmdhost".ToLower() || szT == "PostCommandHost".ToLower())//PostCommand Host
{
if (szValue != null)
{
szValue = szValue.Replace("'", "");
if (cgBackupRequesFromJob.m_RunCmdPost == null) cgBackupRequesFromJob.m_RunCmdPost = new SMSQLRunCmd();
cgBackupRequesFromJob.m_RunCmdPost.m_strHost = szValue;
}
}
}
}

/// <summary>
/// Builds a group with one host mapping from the first token containing "-ag ", adding each
/// availability group that discovery knows. For "-ag 'AG1,AG2'" the quotes are removed, the text is
/// split on commas and "-ag " is cut from the first piece, giving "AG1" and "AG2". Names that are
/// not found are logged and skipped. A group is still returned when none is found, with a null
/// description and the local host name.
/// </summary>
private SmProtectionGroup GetDatasetFromAGJob(string[] commandTokenValueDictionary, SmDiscoverResourcesResponse discoverResoucesResponse)
{
LogManager.Log(eLogLevel.Verbose, "Inside GetDatasetFromAGJob");
SmProtectionGroup dataset = new SmProtectionGroup();
dataset.HostResourceMaping = new List<SmHostResourceMapping>();

SmHostResourceMapping hostResMapping = new SmHostResourceMapping();
// Each added AG replaces this name with its own host as an FQDN, so the last AG added decides the
// mapping's host.
hostResMapping.HostName = Dns.GetHostName();
hostResMapping.AppObjects = new List<SmObject>();

dataset.HostResourceMaping.Add(hostResMapping);

//Get all the AG's
if (commandTokenValueDictionary.ToList().Exists(p => p != null && p.Contains("-ag ")))
{
var agString = commandTokenValueDictionary.ToList().Find(p => p != null && p.Contains("-ag "));
if (agString != null)
{
agString = agString.Replace("'", "");
var listAGnames = agString.Split(new char[] { ',' });
List<string> sInstance = new List<string>();
if (listAGnames.Length >= 1)
{
// Removes the first four characters, which assumes the token begins with "-ag ".
listAGnames[0] = listAGnames[0].Remove(0, "-ag ".Length);

foreach (var agName in listAGnames)
{
SmSqlAvailabilityGroup ag = getAGFromDiscovery(discoverResoucesResponse, agName);
if (ag == null)
{
LogManager.Log(eLogLevel.Verbose, string.Format("AG = {0} not found in discovered resources", agName));
continue;
}
hostResMapping.AppObjects.Add(ag);
LogManager.Log(eLogLevel.Verbose, string.Format("Added AG = {0} in the Dataset", agName));

// Collects names as "AG1,AG2,"; the trailing comma is dropped below and the text is cut to 250
// characters.
dataset.Description = dataset.Description + agName + ",";

hostResMapping.HostName = ag.Host;
hostResMapping.HostName = SmSqlHelper.GetFQDN(hostResMapping.HostName);
// The FQDN is also written back onto the discovered AG object.
ag.Host = hostResMapping.HostName;
}

if (dataset.Description != null && dataset.Description.EndsWith(","))
{
dataset.Description = dataset.Description.Remove(dataset.Description.Length - 1);
if (dataset.Description.Length > 250)
{
dataset.Description = dataset.Description.Substring(0, 250);
}
}
}
}
}

return dataset;
}

/// <summary>
/// Builds a group with one host mapping from a "-d" token or, without one, from every non-FCI
/// instance that has managed databases. If any selected object is on an FCI, this host must own it
/// and the mapping is named after the cluster; otherwise the local host name is used. Returns null
/// when a named instance is not discovered, nothing qualifies in the select-all case, this host
/// does not own the FCI, or the cluster name is blank.
/// </summary>
private SmProtectionGroup GetDatasetFromJob(string[] commandTokenValueDictionary, SmDiscoverResourcesResponse discoverResoucesResponse)
{
LogManager.Log(eLogLevel.Verbose, "Inside GetDatasetFromJob ");
// Before logging, any token whose text after leading hyphens or en dashes starts with "pwd" or
// "Password", in any case, is replaced by "-pwd ****".
string[] loggedTokens = commandTokenValueDictionary.Select(t => t != null && (t.Trim().TrimStart('-', '–').StartsWith("pwd", StringComparison.OrdinalIgnoreCase) || t.Trim().TrimStart('-', '–').StartsWith("Password", StringComparison.OrdinalIgnoreCase)) ? "-pwd ****" : t).ToArray();
LogManager.Log(eLogLevel.Verbose, string.Format("Creating Dataset from the job - {0}", string.Join(" ", loggedTokens)));

SmProtectionGroup dataset = new SmProtectionGroup();
dataset.HostResourceMaping = new List<SmHostResourceMapping>();

SmHostResourceMapping hostResMapping = new SmHostResourceMapping();
bool isFCI = false;
// Used only by the select-all branch below.
List<SmSqlDb> galdalorManagedDBList = GetGaldalorManagedDBs(_smGetMigratableResourcesResponse, _smDiscoverClusterAndHstResourcesResponse);
hostResMapping.AppObjects = new List<SmObject>();

dataset.HostResourceMaping.Add(hostResMapping);

// Holds the databases of all discovered instances; when _lstSqlServerInstances is null this is
// null and named databases are skipped.
List<SmSqlDb> db = getSqlServerDBs(_lstSqlServerInstances);

if (commandTokenValueDictionary.ToList().Exists(p => p != null && p.Contains("-d ")))
{
var dbstrings = commandTokenValueDictionary.ToList().Find(p => p != null && p.Contains("-d "));
if (dbstrings != null)
{
// The comma-separated layout is an instance, a count, then that many database names, repeated. "-d
// 'INST1','2','DB1','DB2'" gives ["-d 'INST1'","'2'","'DB1'","'DB2'"].
string[] dbnames = dbstrings.Split(new char[] { ',' });
List<string> sUserInput = new List<string>();
if (dbnames.Length >= 2)
{
for (int i = 0; i < dbnames.Length; i++)
{
string[] sInput = dbnames[i].Split(new char[] { ' ' });
// The instance is the last space-separated word of its piece, so "-d 'INST1'" gives INST1.
string instanceName = sInput[sInput.Length - 1].Replace("'","");
//Adding the instance name to dataset description
dataset.Description += instanceName;
dataset.Description += "@";
// Moves to the count piece; the for loop's own increment later steps past the last database to the
// next instance.
i++;

int n;
// If the count is not an integer, the instance name and "@" stay in the description, and the next
// piece is read as the next instance.
if (int.TryParse(dbnames[i].Replace("'", ""), out n))
{
//Is Instance selected
if (n == 0)
{
// A count of 0 selects the whole instance. The name match ignores case, and an undiscovered
// instance aborts with null.
int indexOfInstance = _lstSqlServerInstances.FindIndex(p => p.Name.ToLower() == instanceName.ToLower());
if (indexOfInstance <0) return null;
((SmSQLServerInstance)_lstSqlServerInstances[indexOfInstance]).Host = System.Net.Dns.GetHostEntry("LocalHost").HostName;
hostResMapping.AppObjects.Add(_lstSqlServerInstances[indexOfInstance]);
LogManager.Log(eLogLevel.Verbose, string.Format("Adding Instance {0} to the Dataset.", _lstSqlServerInstances[indexOfInstance].Name));

// For a whole instance the description becomes just "INST1" before the ";" is added.
if (dataset.Description.EndsWith("@"))
dataset.Description = dataset.Description.Remove(dataset.Description.LastIndexOf("@"));
}

// Reads n names after the count; a count larger than the remaining pieces throws
// IndexOutOfRangeException.
for (int j = 1; j <= n; j++)
{
i++;
string dbname = dbnames[i].Trim().Replace("'", "");
// Names go into the description even when not discovered; only matching databases are added as
// objects.
dataset.Description = dataset.Description + dbname + ",";

if (db != null)
{
SmSqlDb sqlDB = db.Find(p => p.Name.ToLower() == dbname.ToLower() && p.SQLInstance.ToLower().Trim() == instanceName.ToLower().Trim());
if (sqlDB != null)
{
hostResMapping.AppObjects.Add(sqlDB);
LogManager.Log(eLogLevel.Verbose, string.Format("Adding Database {0} to the Dataset.", sqlDB.Name));
sqlDB.Host = System.Net.Dns.GetHostEntry("LocalHost").HostName;
}
}
}

// Traced: "INST1@DB1,DB2," becomes "INST1@DB1,DB2;". Several instances chain as "A@x;B@y;".
if (dataset.Description.EndsWith(",")) dataset.Description = dataset.Description.Remove(dataset.Description.LastIndexOf(",", StringComparison.Ordinal));
dataset.Description += ";";
}
}
}
}
}
else//Select All option is selected
{
// Every entry of _lstSqlServerInstances is cast to SmSQLServerInstance.
foreach (SmSQLServerInstance discoveredInstance in _lstSqlServerInstances)
{
// FCI instances are left out of the select-all group.
if (_lstFCIInstances != null)
{
if (_lstFCIInstances.Exists(p => p.Name.ToLower() == discoveredInstance.Name.ToLower()))
continue;
}

var allDatabases = discoveredInstance.Databases;
// An instance qualifies only if at least one of its databases matches a managed database by name
// and instance, ignoring case.
var galdalorManagedInstanceDB = allDatabases.Where(a => galdalorManagedDBList.Any(x => x.Name.ToLower() == a.Name.ToLower() && a.SQLInstance.ToLower() == x.SQLInstance.ToLower())).ToList();
if (galdalorManagedInstanceDB == null || galdalorManagedInstanceDB.Count != 0)
{
discoveredInstance.Host = System.Net.Dns.GetHostEntry("LocalHost").HostName;
LogManager.Log(eLogLevel.Verbose, string.Format("Adding Instance {0} to the Dataset.", discoveredInstance.Name));
hostResMapping.AppObjects.Add(discoveredInstance);
dataset.Description = dataset.Description + discoveredInstance.Name + ",";
}
}

// A null description here means no instance qualified.
if (dataset.Description == null)
{
return null;
}

if (dataset.Description.EndsWith(",")) dataset.Description = dataset.Description.Remove(dataset.Description.LastIndexOf(",", StringComparison.Ordinal));
}

// Only the -d branch leaves a trailing ";", so only that result is trimmed and cut to 200
// characters.
if (dataset.Description.EndsWith(";"))
{
dataset.Description = dataset.Description.Remove(dataset.Description.LastIndexOf(";", StringComparison.Ordinal));
if (dataset.Description.Length > 200)
{
dataset.Description = dataset.Description.Substring(0, 200);
}
}

// Objects are checked in order, and the first one on an FCI instance decides the outcome. If this
// host owns the first matching FCI instance (names compared ignoring case), the scan stops;
// otherwise null is returned. Objects on non-FCI instances do not affect the result.
if ((_lstFCIInstances != null) && (_lstFCIInstances.Count > 0) && (dataset.HostResourceMaping!=null) && (dataset.HostResourceMaping.Count > 0))
{
foreach (SmObject appObject in dataset.HostResourceMaping[0].AppObjects)
{

if (appObject.Type == "SQL Database")
{
if (_lstFCIInstances.Exists(P => P.Name.ToLower() == ((SmSqlDb)appObject).SQLInstance.ToLower()))
{
isFCI = true;
List<SmSQLServerInstance> lstFCIInstance = _lstFCIInstances.FindAll(P => P.Name.ToLower() == ((SmSqlDb)appObject).SQLInstance.ToLower()).ToList();
if (lstFCIInstance != null && lstFCIInstance.Count > 0)
{
if (lstFCIInstance[0].Owner.ToLower() == Dns.GetHostName().ToLower())
{
break; // even we find even 1 instance we will break as we support Cross Instance now.
}
else
{
// host name of current dataset doesn't match with owner node of instance we won't consider
LogManager.Log(eLogLevel.Verbose, "Cancelling the creation of Dataset as this host is not the owner of FCI");
return dataset = null;
}
}
else
{
//we don't know the owner of instance we won't consider
return dataset = null;
}
}
}

if (appObject.Type == "SQL Instance")
{
if (_lstFCIInstances.Exists(P => P.Name.ToLower() == ((SmSQLServerInstance)appObject).Name.ToLower()))
{
isFCI = true;
List<SmSQLServerInstance> lstFCIInstance = _lstFCIInstances.FindAll(P => P.Name.ToLower() == ((SmSQLServerInstance)appObject).Name.ToLower()).ToList();
if (lstFCIInstance != null && lstFCIInstance.Count > 0)
{
if (lstFCIInstance[0].Owner.ToLower() == Dns.GetHostName().ToLower())
{
break; // even we find even 1 instance we will break as we support Cross Instance now.
}
else
{
// host name of current dataset doesn't match with owner node of instance we won't consider
LogManager.Log(eLogLevel.Verbose, "Cancelling the creation of Dataset as this host is not the owner of FCI");
return dataset = null;
}
}
else
{
//we don't know the owner of instance we won't consider
return dataset = null;
}
}
}

}
}
//generic to both FCI and NON-FCI
if(isFCI)
{
LogManager.Log(eLogLevel.Verbose, "This is a FCI Job");
// On a cluster node the mapping takes the cluster's FQDN, and a blank cluster name aborts with
// null. On a non-cluster node this method does not assign the host name.
string clusterName = string.Empty;
//If Host Name is not set for job (like in case of wizard) and atleast 1 FCI instance or FCI databases are there
if (SMOHelper.IsClusterNode(out clusterName))
{
if (!String.IsNullOrWhiteSpace(clusterName))
{
hostResMapping.HostName = SmSqlHelper.GetFQDN(clusterName);
}
else
{
LogManager.Log(eLogLevel.Verbose, "GetDatasetFromJob : Can't find Cluster Name");
return null;
}
}
}
else
{
// Uses the name DNS resolves for "LocalHost", the same value set on each added object.
hostResMapping.HostName = System.Net.Dns.GetHostEntry("LocalHost").HostName;
}

return dataset;
}

/// <summary>
/// Scans every resource's operation results for a target named agName (case ignored) whose type is
/// "SQL Availability Group". The break leaves only the inner loop, so a match in a later resource
/// replaces an earlier one. Returns null when Resources is null or empty or nothing matches.
/// </summary>
private SmSqlAvailabilityGroup getAGFromDiscovery(SmDiscoverResourcesResponse discoverResoucesResponse, string agName)
{
SmSqlAvailabilityGroup ag = null;
if (discoverResoucesResponse.Resources != null && discoverResoucesResponse.Resources.Count > 0)
{
foreach (var resource in discoverResoucesResponse.Resources)
{
if (resource.OperationResults != null)
{
foreach (var res in resource.OperationResults)
{
if ((res.Target.Name.ToLower() == agName.ToLower()) && (res.Target.Type.ToLower() == "SQL Availability Group".ToLower()))
{
ag = (SmSqlAvailabilityGroup)res.Target;
break;
}
}
}
}
}
return ag;
}

/// <summary>
/// Flattens the databases of all instances into a new list, in instance order. Returns null rather
/// than an empty list when the input is null, and an empty list when it holds no instances.
/// </summary>
private List<SmSqlDb> getSqlServerDBs(List<SmSQLServerInstance> lstSqlServerInstances)
{
List<SmSqlDb> listDbs = new List<SmSqlDb>();
if (lstSqlServerInstances != null)
{
foreach (SmSQLServerInstance sqlServerInstance in lstSqlServerInstances)
{
foreach (SmSqlDb dbs in sqlServerInstance.Databases)
{
listDbs.Add(dbs);
}
}
}
else
{
return null;
}

return listDbs;
}
}
}

/*
 * Validates PowerShell cmdlet input for policies, schedules and role permissions, and turns it
 * into SnapManager server requests. Several helpers call the policy service through
 * ProxyFactory.PolicyProxyManager: they check whether named policies exist, check their type and
 * SQL backup type, and read scheduler details. IsValidScheduledContext fills in a request's host,
 * target server and job fields when a cmdlet runs from a schedule. For a cluster it calls
 * IsSQLSchedulerPolicy and a cluster-owner check, so only the right node goes on.
 * GetRolePermissions parses a permission string into role attributes, using GetOperationCrud for
 * each operation word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;
using System.Linq.Expressions;
using SnapMgrContracts;
using SMCoreContracts;
using SnapMgrCoreResource;
using SnapManager.Client.PSModule;
using SnapManager.SMSProxy;
using System.Net.NetworkInformation;
using SnapMgrHelper;

namespace SnapManager.PSModule
{
    public class PSHelper
    {
        /// <summary>
        /// Throws if a schedule is requested but is missing the data its kind needs. A weekly
        /// schedule needs week days, a monthly one needs month days, and any scheduled kind needs a
        /// scheduler auth mode other than None.
        /// </summary>
        public static void ValidatePolicyInputs(SmSchedulerType scheduleType, DateTime? datetime,int? daysinterval, string daysOfTheWeek, string daysoftheMonth, string monthofTheYear, string policyName, bool modifyPolicy, SmAuthMode schedulerType)
        {
            // With SmSchedulerType.None nothing is checked, so an unscheduled policy always
            // passes.
            if (scheduleType != SmSchedulerType.None)
            {
                if (scheduleType == SmSchedulerType.Weekly && string.IsNullOrEmpty(daysOfTheWeek))
                    throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_POLICYWEEKLY));

                if (scheduleType == SmSchedulerType.Monthly && string.IsNullOrEmpty(daysoftheMonth))
                    throw new Exception(SnapMgrResourceAccessor.GetString(MessageConstants.IDS_CMDLET_POLICYMONTHLY));

                if (schedulerType == SmAuthMode.None)
                    throw new Exception(SnapMgrResourceAccessor.GetString("SCHEDULER_TYPE_NOTSPECIFIED"));
            }
        }

        /// <summary>
        /// Returns the group's policy whose name matches spolicyName, or null when the name is
        /// empty, the group has no policy list, or nothing matches.
        /// </summary>
        public static SmPolicy GetSelectedPolicy(SmProtectionGroup group, string spolicyName)
        {
            if (string.IsNullOrEmpty(spolicyName) || group.Policies == null)
                return null;

            SmPolicy m_policy = null;
            foreach (SmPolicy item in group.Policies)
            {
                // The comparison lowercases both names, so "Daily" and "DAILY" match. The first
                // match in list order is returned.
                if (item.Name.ToLower() == spolicyName.ToLower())
                {
                    m_policy = item;
                    return m_policy;
                }
            }
            return null;
        }

        public static void ValidateRetentionType(SmProtectionGroup group, SmPolicy m_policy,string retenionType,string datasetName)
        {
            foreach (SmPolicy item in group.Policies)
            {
            }
        }

        /// <summary>
        /// Returns the member name from a lambda such as () =&gt; obj.Prop, giving "Prop". The body
        /// must be a member access, or the cast to MemberExpression throws InvalidCastException.
        /// </summary>
        public static string GetPropertyName<TValue>(Expression<Func<TValue>> propertyId)
        {
            return ((MemberExpression)propertyId.Body).Member.Name;
        }

        /// <summary>
        /// Runs the full check below and keeps only the comma-joined names the server rejected, or
        /// null when it reported no error. The list of available policies is dropped.
        /// </summary>
        public static string ValidatePolicy(List<string> Policies,SmPolicyType policyType = SmPolicyType.SingleDataset, SmSqlBackupType invalidSqlBackupType = SmSqlBackupType.Clone, IScheduledCmdLet scheduledCmdLet = null)
        {
            string policyString = null;
            PSHelper.ValidatePolicy(Policies, out policyString, policyType, invalidSqlBackupType, scheduledCmdLet);
            return policyString;
        }

        /// <summary>
        /// Asks the server which of the named policies exist and returns those it reports as
        /// available. PolicyValidate receives the names the server rejected, joined with commas.
        /// </summary>
        public static List<SmPolicy> ValidatePolicy(List<string> Policies,out string PolicyValidate, SmPolicyType policyType = SmPolicyType.SingleDataset, SmSqlBackupType invalidSqlBackupType = SmSqlBackupType.Clone, IScheduledCmdLet scheduledCmdLet = null)
        {
            var validatePolicyReq = new SmvalidatePolicyRequest();
            validatePolicyReq.Policies = Policies;
            PolicyValidate = null;
            var policies = new List<SmPolicy>();
            // A scheduled cmdlet sends the check to the server URL stored with the schedule
            // instead of the default target.
            if (scheduledCmdLet != null && scheduledCmdLet.IsScheduled)
                validatePolicyReq.TargetServerUrl = scheduledCmdLet.SMSBaseUrl;

            var validatePolicyResp = ProxyFactory.PolicyProxyManager.ValidatePolicy(validatePolicyReq);

            // A nonzero error code means some names were rejected. Those names come back in
            // Policies and are joined, so "p1,p2" is returned through PolicyValidate.
            if (validatePolicyResp != null && validatePolicyResp.Result._errorCode != 0)
                PolicyValidate = string.Join(",", validatePolicyResp.Policies.ToArray());

            // Available policies are returned even when some names were rejected. The caller
            // learns about failures only from PolicyValidate.
            policies.AddRange(validatePolicyResp.AvailablePolicies);

            // The default SingleDataset skips type checks entirely. For any other type, every
            // available policy must have that exact type, or the first mismatch throws.
            if (policyType != SmPolicyType.SingleDataset)
            {
                foreach (var availablePolicy in validatePolicyResp.AvailablePolicies)
                {
                    if (availablePolicy.PolicyType != policyType)
                        throw new Exception("Cannot attach " +
                                            availablePolicy.PolicyType.ToString() +
                                            " policy");
                    if (policyType == SmPolicyType.Sql)
                    {
                        //Validating for allowed backuptype for policies
                        var policy = availablePolicy.AppPolicies.FirstOrDefault();
                        if (policy != null)
                        {
                            if (policy is SmSqlPolicy)
                            {
                                var sqlpolicy = policy as SmSqlPolicy;
                                if (sqlpolicy.SmSqlBackupType == invalidSqlBackupType)
                                {
                                    throw new Exception("Cannot attach " +
                                                        sqlpolicy.SmSqlBackupType.ToString() + " policy");
                                }

                            }
                        }
                    }
                }
            }

            return policies;
        }

        /// <summary>
        /// Asks the policy service for scheduler details of one policy and returns true only when
        /// the reply has key "IsSQLScheduler" with a value bool.TryParse reads as true. A null
        /// reply, a missing key or text such as "yes" gives false.
        /// </summary>
        public static bool IsSQLSchedulerPolicy(SmRequest request,string policyName, SmPolicyType policytype)
        {
            bool isSqlScheduler = false;
            SnapMgrContracts.LogUtility.WriteLog("IsSQLSchedulerPolicy:Policy Name: " + policyName);
            SmGetPolicySchedulerDetailsRequest getPolicySchedularDetailRequest = new SmGetPolicySchedulerDetailsRequest();
            getPolicySchedularDetailRequest.Policies.Add(policyName);
            // The query goes to the same server as the caller's request, which matters for
            // scheduled runs redirected to a remote server.
            getPolicySchedularDetailRequest.TargetServerUrl = request.TargetServerUrl;
            getPolicySchedularDetailRequest.Policytype = policytype.ToString();
            SmGetPolicySchedulerDetailsResponse response = ProxyFactory.PolicyProxyManager.GetPolicySchedulerDetails(getPolicySchedularDetailRequest);
            if(response != null)
            {
                // The key/value pairs are turned into a dictionary. ToDictionary throws if the
                // reply repeats a key.
                var resultMap = response.KeyValue.ToDictionary(item => item.Key, item => item.Value);
                string value = string.Empty;
                if(resultMap.TryGetValue("IsSQLScheduler",out value))
                {
                    bool.TryParse(value, out isSqlScheduler);
                }
                LogUtility.WriteLog("IsSQLSchedulerPolicy:IS_SQL_SCHEDULER: " + isSqlScheduler);
            }
            if(isSqlScheduler)
            {
                isSqlScheduler = true;
            }
            return isSqlScheduler;
        }

        /// <summary>
        /// Returns true without changes for a cmdlet that is not scheduled. For a scheduled one, it
        /// fills the request's HostEx and Job from the scheduling context and returns false when
        /// this machine should not run the job. HostEx and Job must already exist on the request.
        /// </summary>
        public static bool IsValidScheduledContext(IScheduledCmdLet cmdlet, SmRequest request, string policyName, SmPolicyType policytype)
        {
            bool result = true;
            if (cmdlet.IsScheduled)
            {
                SMResult smResult = new SMResult();
                // Resolves the local machine's host name through the SMCore HTTP port. If that
                // fails, the job is refused, because the request cannot name its host.
                string nodeName = SnapMgrHelper.RemoteHostMgmtHelper.GetHostName("localhost", ref smResult, true, ApplicationTypeConstants.DEFAULT_PORT_HTTP_SMCORE);
                if (smResult.Failed())
                {
                    LogUtility.WriteLog("It's a scheduled request, Failed to get the host name: " + smResult._message);
                    return false;
                }

                SnapMgrContracts.LogUtility.WriteLog("It's a scheduled request, Initialize host: " + nodeName);
                request.HostEx.HostName = nodeName;

                // The server URL saved with the schedule, when present, replaces the request's
                // target server.
                if (!string.IsNullOrEmpty(cmdlet.SMSBaseUrl))
                {
                    request.TargetServerUrl = cmdlet.SMSBaseUrl;
                    SnapMgrContracts.LogUtility.WriteLog("Scheduled on remote host with SMS URL: " + request.TargetServerUrl);
                }

                // On an NLB host the job takes the schedule's name.
                if (cmdlet.IsNLBHost)
                {
                    SnapMgrContracts.LogUtility.WriteLog("It's a NLB host");
                    request.HostEx.IsNLBEnabled = true;

                    request.Job.Name = cmdlet.ScheduleName;
                   }

                if (!string.IsNullOrEmpty(cmdlet.ClusterName))
                {
                    SnapMgrContracts.LogUtility.WriteLog("It's a cluster scheduled request, cluster name: " + cmdlet.ClusterName);

                    // A policy scheduled through SQL returns true here, before the owner check.
                    // This path also returns before Job.IsScheduled is set below.
                    if (IsSQLSchedulerPolicy(request, policyName, policytype))
                    {
                        LogUtility.WriteLog("IsValidScheduledContext: It's a SQL scheduler policy");
                        return true;
                    }

                   string ownerNodeName = string.Empty;
                    string localNodeName = string.Empty; 
                    // Only the node that owns the cluster goes on. Every other node returns false,
                    // so a job scheduled on all nodes runs once.
                    bool isOwner = SMWMIClusterWrapper.IsClusterOwner(out ownerNodeName, out localNodeName);

                    if (isOwner)
                    {
                        SnapMgrContracts.LogUtility.WriteLog(string.Format("It's a cluster scheduled request {0}, {1} is the owner of {2}",
                            request.HostEx.HostName, localNodeName, ownerNodeName));

                        //modify local nodename to cluster FQDN name
                        IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                        string dnsDomain = ipGlobalProperties.DomainName;
                        // The host becomes the cluster name plus the machine's DNS domain, so
                        // cluster "CLUS1" in domain "dom" gives "CLUS1.dom". The job owner stays
                        // this machine's fully qualified name.
                        string fqdn = cmdlet.ClusterName + "." + dnsDomain;
                        LogUtility.WriteLog(string.Format("Cluster FQDN {0}", fqdn));
                        request.HostEx.HostName = fqdn;
                        request.Job.Owner =  SmConfigurationManager.GetFullyQualifiedMachineName();
                    }
                    else
                    {
                        SnapMgrContracts.LogUtility.WriteLog(string.Format("It's a cluster scheduled request {0}, {1} is not the owner of {2}",
                            request.HostEx.HostName, localNodeName, ownerNodeName));
                        return false;
                    }
                }
               
                // Reached for non-cluster schedules and for the owning node of a cluster. It marks
                // the job as scheduled and returns true.
                request.Job.IsScheduled = true;
                result = request.Job.IsScheduled;
            }
            return result;
        }
        /// <summary>
        /// Parses text such as "backup:create,read;host:read" into role attributes added to
        /// request.RoleCollection. Entries are split by ';' and operations by ','; the object name
        /// comes before ':' in the first piece. An empty string adds nothing.
        /// </summary>
        public static void GetRolePermissions(string Permissions, SmSetRoleCollectionRequest request, bool modify = false)
        {
            string key = string.Empty;
            List<string> operation = null;
            SmRoleAttribute attribs = null; 
            if (!string.IsNullOrEmpty(Permissions))
            {
                string[]  myPermissions = Permissions.Split(';');
                if (myPermissions != null && myPermissions.Length > 0)
                {
                    //Will act as UnAsssign permissions during modification
                    if (modify)
                    {
                        // In modify mode the request is flagged so the listed permissions are
                        // unassigned rather than added.
                        request.UnAssignPermissions = true;
                    }

                    foreach (string perm in myPermissions)
                    {
                        {

                            if (!string.IsNullOrEmpty(perm))
                            {
                                string[] permissionSet = perm.Split(',');
                                if (permissionSet != null && permissionSet.Count() > 0)
                                {
                                    // The first comma piece holds both the object and its first
                                    // operation, "backup:create". A piece with no ':' such as
                                    // "backup" throws the syntax error. Anything after a second
                                    // ':' is ignored.
                                    string[] obj = permissionSet[0].Split(':');
                                    if (obj != null && obj.Count() > 0)
                                    {
                                        key = obj[0];
                                    }
                                    if (obj.Count() == 1)
                                    {
                                       throw new Exception(SnapMgrResourceAccessor.GetString("IDS_CMDLET_SYNTAX_PERMISSION"));
                                    }
                                    // Trace for "backup:create,read,delete": the list starts as
                                    // all three pieces, every piece equal to "backup:create" is
                                    // removed, and then "create" is appended. The result is read,
                                    // delete, create.
                                    operation = permissionSet.ToList();
                                    operation = operation.Where(w => w != permissionSet[0]).ToList();
                                    operation.Add(obj[1]);
                                }
                                // Each operation becomes a CRUD flag set, which SmRBacHelper
                                // expands into attributes for the matching object type. Unknown
                                // object keys add nothing.
                                foreach (string op in operation)
                                {
                                    // The object key is matched case-insensitively. The last five
                                    // keys ignore the operation word and add one "Allow" attribute
                                    // per listed operation.
                                    switch (key.ToLower())
                                    {
                                        case "backup":
                                            var backup = SmRBacHelper.GetRoleAttributes(GetOperationCrud(op), SmOperationObjectType.Backup.ToString());
                                            if (backup.Count() > 0)
                                                request.RoleCollection.RoleAttributes.AddRange(backup);
                                            break;
                                        case "host":
                                            var host = SmRBacHelper.GetRoleAttributes(GetOperationCrud(op), SmOperationObjectType.Host.ToString());
                                            if (host.Count() > 0)
                                                request.RoleCollection.RoleAttributes.AddRange(host);
                                            break;
                                        case "dataset":
                                            var dataset = SmRBacHelper.GetRoleAttributes(GetOperationCrud(op), SmOperationObjectType.DataSet.ToString());
                                            if (dataset.Count() > 0)
                                                request.RoleCollection.RoleAttributes.AddRange(dataset);
                                            break;
                                        case "policy":
                                            var policy = SmRBacHelper.GetRoleAttributes(GetOperationCrud(op), SmOperationObjectType.Policy.ToString());
                                            if (policy.Count() > 0)
                                                request.RoleCollection.RoleAttributes.AddRange(policy);
                                            break;
                                        case "provision":
                                            var provision = SmRBacHelper.GetRoleAttributes(GetOperationCrud(op), SmOperationObjectType.Provision.ToString());
                                            if (provision.Count() > 0)
                                                request.RoleCollection.RoleAttributes.AddRange(provision);
                                            break;
                                        case "clone":
                                            var clone = SmRBacHelper.GetRoleAttributes(GetOperationCrud(op), SmOperationObjectType.Clone.ToString());
                                            if (clone.Count() > 0)
                                                request.RoleCollection.RoleAttributes.AddRange(clone);
                                            break;
                                        case "storageconnection":
                                            var storageConnection = SmRBacHelper.GetRoleAttributes(GetOperationCrud(op), SmOperationObjectType.StorageConnection.ToString());
                                            if (storageConnection.Count() > 0)
                                                request.RoleCollection.RoleAttributes.AddRange(storageConnection);
                                            break;
                                        case "dashboard":
                                            attribs = new SmRoleAttribute();
                                            attribs.Name = SmOperationObjectType.Reports.ToString();
                                            attribs.AttribCode = "Allow";
                                            request.RoleCollection.RoleAttributes.Add(attribs);
                                            break;
                                        case "discovery":
                                            attribs = new SmRoleAttribute();
                                            attribs.Name = SmOperationObjectType.Discovery.ToString();
                                            attribs.AttribCode = "Allow";
                                            request.RoleCollection.RoleAttributes.Add(attribs);
                                            break;
                                        case "plugin_installation":
                                            attribs = new SmRoleAttribute();
                                            attribs.Name = SmOperationObjectType.Plugin_Installation.ToString();
                                            attribs.AttribCode = "Allow";
                                            request.RoleCollection.RoleAttributes.Add(attribs);
                                            break;
                                        case "reports":
                                            attribs = new SmRoleAttribute();
                                            attribs.Name = SmOperationObjectType.DashBoard.ToString();
                                            attribs.AttribCode = "Allow";
                                            request.RoleCollection.RoleAttributes.Add(attribs);
                                            break;
                                        case "restore":
                                            attribs = new SmRoleAttribute();
                                            attribs.Name = SmOperationObjectType.Restore.ToString();
                                            attribs.AttribCode = "Allow";
                                            request.RoleCollection.RoleAttributes.Add(attribs);
                                            break;
                                     }
                                }
                            }
                        }
                    }
                }
            }
            }

            /// <summary>
            /// Maps one operation word to an OperationCRUD with a single flag set. The word is
            /// trimmed and lowercased, so " Read " sets Read. An unrecognized word returns a CRUD
            /// with no flag set.
            /// </summary>
            private static OperationCRUD GetOperationCrud(string op)
        {
            OperationCRUD crud = new OperationCRUD();
            switch(op.ToLower().Trim())
            {
                case "create":
                    crud.Create = true;
                    break;
                case "read":
                    crud.Read = true;
                    break;
                case "update":
                    crud.Update = true;
                    break;
                case "delete":
                    crud.Delete = true;
                    break;
                case "allow":
                    crud.Allow = true;
                    break;
            }

            return crud;
        }
    }
}

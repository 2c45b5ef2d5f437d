// Stand-in for the central management server that the Sm* commands call: the operations those
// commands (and the SMCore service's call-backs) use, answered from what it was given and keeps in
// memory: sessions, roles and their users, RunAs accounts, hosts, policies, datasets, storage
// connections, jobs and backups. Host work (host facts, storage connections, backups) is handed on
// to the SMCore service on that host (its port, 8145 by default); the server does no backup itself.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using SMCoreContracts;
using SnapManager.Rbac;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SmServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class SmServer : IRbac, ISMHostService, ISMHostGroupService, ISMPolicy, IProtectionGroup, ISMBackupService,
        ISmBackupRepository, ISMRestoreService, ISMCloneManagementService, ISMVericationMgtService, ISMDiscoveryService, IPlugin,
        ISMStorageService, ISMReportService, IHypervisor, ISMMigrationService, IJobStatus, IJobManagement
    {
        private class JobRecord
        {
            public SmJob Job;
            public string Type;
            public string Dataset;
            public string Policy;
            public List<SmObject> Resources;
        }

        private readonly object sync = new object();
        private readonly string baseUrl;
        private readonly string user;
        private readonly string password;
        private long lastId;
        private readonly Dictionary<string, SmUser> sessions = new Dictionary<string, SmUser>();
        private readonly List<SmRole> roles = new List<SmRole>();
        private readonly Dictionary<string, List<SmRoleAttribute>> permissions = new Dictionary<string, List<SmRoleAttribute>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<SmUserRoleInfo> assignments = new List<SmUserRoleInfo>();
        private readonly List<SmAuth> runAs = new List<SmAuth>();
        private readonly List<SmHost> hosts = new List<SmHost>();
        private readonly List<SmPolicy> policies = new List<SmPolicy>();
        private readonly List<SmProtectionGroup> groups = new List<SmProtectionGroup>();
        private readonly List<SDStorageSystemId> storage = new List<SDStorageSystemId>();
        private readonly List<JobRecord> jobs = new List<JobRecord>();
        private readonly List<SmBackup> backups = new List<SmBackup>();

        /// <summary>
        /// baseUrl is this server as the hosts call it back; user and password the account that may log in,
        /// which holds the administrator role.
        /// </summary>
        public SmServer(string baseUrl, string user, string password)
        {
            this.baseUrl = baseUrl;
            this.user = user;
            this.password = password;
            var admin = new SmRole { Id = NextId(), Name = ApplicationTypeConstants.SnapAdminRole };
            roles.Add(admin);
            if (!string.IsNullOrEmpty(user))
            {
                assignments.Add(new SmUserRoleInfo { User = new SmUser { Name = user, UserGroupObjectType = SmUserGroupObjectType.User }, Role = admin });
            }
        }

        #region helpers

        private string NextId()
        {
            return (++lastId).ToString();
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string Key(SmUser u)
        {
            return string.IsNullOrEmpty(u.Domain) ? u.Name : u.Domain + "\\" + u.Name;
        }

        private static T Copy<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        private SmUser Session(SmRequestBase request)
        {
            string token = request == null || request.UserOperationContext == null || request.UserOperationContext.User == null
                ? null : request.UserOperationContext.User.Token;
            SmUser session = null;
            if (token == null || sessions.TryGetValue(token, out session))
            {
                return session;
            }
            // A scheduled job carries the token that its host made from a session's user (SmSecurity.GenerateToken):
            // it holds while that user still has the role and the token has not expired.
            SmUserOperationContext context;
            try
            {
                context = SmSecurity.RetrieveUserFromToken(token);
            }
            catch (Exception)
            {
                return null;
            }
            SmUser holder = context.User;
            return context.Result.Failed() || holder == null || string.IsNullOrEmpty(holder.Name)
                || !RolesOf(holder.Name).Any(r => Same(r.Name, holder.RoleName)) ? null
                : new SmUser { Name = holder.Name, RoleName = holder.RoleName, Token = token, IsAdmin = holder.RoleName == ApplicationTypeConstants.SnapAdminRole };
        }

        /// <summary>
        /// Runs body under the lock for a request carrying a session token (any request when open); the
        /// message body returns, or that of what it throws, fails the response.
        /// </summary>
        private TRes Call<TRes>(SmRequestBase request, Func<TRes, string> body, bool open = false) where TRes : SmResponse, new()
        {
            var response = new TRes();
            string error;
            lock (sync)
            {
                try
                {
                    error = open || Session(request) != null ? body(response) : "No valid session: open one with Open-SmConnection";
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
            }
            if (error != null)
            {
                response.Result = new SMResult(error);
            }
            return response;
        }

        /// <summary>
        /// Posts a request to the SMCore service on host (its REST service path and operation).
        /// </summary>
        private TRes Forward<TReq, TRes>(SmHost host, string service, string operation, TReq request)
            where TReq : SmRequestBase where TRes : new()
        {
            string port = string.IsNullOrEmpty(host.Port) ? "8145" : host.Port;
            string root = string.Format("{0}://{1}:{2}", ConfigurationManager.AppSettings["smcoreprotocol"] ?? "http", host.HostName, port);
            string url = string.Format("{0}/{1}/{2}", root, service, operation);
            // The host as its SMCore service takes it: its plug-ins, and the SMCore service itself among them (a restore
            // looks that one up). It is read under the lock: requests that change it may be served meanwhile.
            lock (sync)
            {
                request.HostEx = Copy(host);
            }
            request.HostEx.HostPluginInfos.Add(new SmPluginInfo { PluginCode = SmPluginCode.SMCore, HostName = host.HostName, Port = ushort.Parse(port), EndpointURI = root });
            // SMCore works with the first plug-in it is handed: the one of the request's job, where it names one.
            SmRequest job = request as SmRequest;
            if (job != null && job.PluginCode != SmPluginCode.NONE)
            {
                request.HostEx.HostPluginInfos = request.HostEx.HostPluginInfos.OrderBy(p => p.PluginCode != job.PluginCode).ToList();
            }
            request.TargetServerUrl = baseUrl;
            return RestAdapter.Invoke<TReq, TRes>(request, "POST", url, true);
        }

        private SmRole FindRole(string name)
        {
            return roles.Find(r => Same(r.Name, name));
        }

        private List<SmRole> RolesOf(string name)
        {
            return assignments.Where(a => Same(Key(a.User), name)).Select(a => a.Role).Distinct().ToList();
        }

        private string Assign(List<SmUserRoleInfo> infos, SmUserGroupObjectType type)
        {
            foreach (var info in infos)
            {
                SmRole role = FindRole(info.Role.Name);
                if (role == null)
                {
                    return string.Format("Role {0} does not exist", info.Role.Name);
                }
                info.User.UserGroupObjectType = type;
                if (!assignments.Any(a => a.Role == role && Same(Key(a.User), Key(info.User)) && a.User.UserGroupObjectType == type))
                {
                    assignments.Add(new SmUserRoleInfo { User = info.User, Role = role });
                }
            }
            return null;
        }

        private string Unassign(List<SmUserRoleInfo> infos, SmUserGroupObjectType type)
        {
            foreach (var info in infos)
            {
                if (assignments.RemoveAll(a => Same(a.Role.Name, info.Role.Name) && Same(Key(a.User), Key(info.User)) && a.User.UserGroupObjectType == type) == 0)
                {
                    return string.Format("{0} is not assigned to role {1}", Key(info.User), info.Role.Name);
                }
            }
            return null;
        }

        private List<SmUser> Assigned(SmRole role, SmUserGroupObjectType type)
        {
            return assignments.Where(a => (role == null || string.IsNullOrEmpty(role.Name) || Same(a.Role.Name, role.Name)) && a.User.UserGroupObjectType == type)
                .Select(a => a.User).ToList();
        }

        private SmProtectionGroup Resolved(SmProtectionGroup group)
        {
            SmProtectionGroup copy = Copy(group);
            copy.Policies = group.Policies.Select(p => policies.Find(q => Same(q.Name, p.Name)) ?? p).ToList();
            return copy;
        }

        /// <summary>
        /// The dataset as a host gets it: its resources as the plug-in's resource types, as discovery gives them
        /// (an SQL_Database "instance\database" as SmSqlDb, the instance defaulting to the host; an SQL_Instance as
        /// SmSQLServerInstance).
        /// </summary>
        private SmProtectionGroup ForHost(SmProtectionGroup group)
        {
            SmProtectionGroup copy = Resolved(group);
            foreach (SmHostResourceMapping mapping in copy.HostResourceMaping)
            {
                mapping.AppObjects = mapping.AppObjects.Select(o =>
                {
                    int cut = o.Name == null ? -1 : o.Name.LastIndexOf('\\');
                    return WithRunAs(mapping.HostName, o.Type == SmObjectType.SQL_Database.ToString() ? new SmSqlDb
                        {
                            Id = o.Name, Name = o.Name.Substring(cut + 1), SQLInstance = cut < 0 ? mapping.HostName : o.Name.Substring(0, cut),
                            Type = o.Type, Host = mapping.HostName, Auth = o.Auth
                        }
                        : o.Type == SmObjectType.SQL_Instance.ToString() ? new SmSQLServerInstance { Id = o.Name, Name = o.Name, Type = o.Type, Host = mapping.HostName, Auth = o.Auth }
                        : o);
                }).ToList();
            }
            return copy;
        }

        /// <summary>
        /// The resource of host as handed to it, with the RunAs account set for it (Set-SmResourceRunAs), else for its SQL
        /// instance: the account's user name, auth mode and passphrase (encrypted under the user name), as the plug-in
        /// reads them. A resource without one keeps its own.
        /// </summary>
        private SmObject WithRunAs(string host, SmObject resource)
        {
            SmSqlDb db = resource as SmSqlDb;
            SmAuthInfo set = new[] { resource.Id ?? resource.Name, db == null ? null : db.SQLInstance }
                .Select(id => resourceRunAs.Find(a => id != null && Same(a.AppObject.Host, host) && Same(a.AppObject.Id, id)))
                .FirstOrDefault(a => a != null);
            SmAuth account = set == null ? null : runAs.Find(a => a.Id == set.Auth.Id);
            if (account != null)
            {
                resource.Auth = Copy(account);
            }
            return resource;
        }

        /// <summary>
        /// The context a host's plug-ins act in: the session's, as the host's RunAs account.
        /// </summary>
        private SmUserOperationContext AsHost(SmHost host, SmRequestBase request)
        {
            SmAuth account = host.Auth == null ? null : runAs.Find(a => Same(a.RunAsName, host.Auth.RunAsName));
            SmUserOperationContext context = Copy(request.UserOperationContext);
            context.User.Auth = account == null ? null : Copy(account);
            return context;
        }

        /// <summary>
        /// A job of the session's user, running from now on.
        /// </summary>
        private SmJob StartJob(SmRequestBase request, string type, string name, string dataset, string policy)
        {
            var job = new SmJob
            {
                Id = long.Parse(NextId()),
                Name = name,
                Owner = Session(request).Name,
                IsScheduled = request is SmRequest && ((SmRequest)request).Job != null && ((SmRequest)request).Job.IsScheduled,
                Status = SmJobStatus.Running,
                StartTime = DateTime.Now
            };
            jobs.Add(new JobRecord { Job = job, Type = type, Dataset = dataset, Policy = policy });
            return job;
        }

        /// <summary>
        /// Asks the SMCore service on host (outside the lock); gives the failure's message, or null.
        /// </summary>
        private string Ask<TReq, TRes>(SmHost host, string service, string operation, TReq request, out TRes response)
            where TReq : SmRequestBase where TRes : SmResponse, new()
        {
            response = null;
            try
            {
                response = Forward<TReq, TRes>(host, service, operation, request);
            }
            catch (Exception ex)
            {
                return string.Format("Unable to reach the SMCore service on {0}: {1}", host.HostName, ex.Message);
            }
            return response == null ? "No answer from the SMCore service on " + host.HostName
                : response.Result.Failed() ? response.Result._message : null;
        }

        /// <summary>
        /// Asks the SMCore service of each target host in turn, the request built for it; gives the first failure's
        /// message, or null.
        /// </summary>
        private string AskEach<TReq, TRes>(List<SmHost> targets, string service, string operation, Func<SmHost, TReq> build)
            where TReq : SmRequestBase where TRes : SmResponse, new()
        {
            foreach (SmHost host in targets)
            {
                TRes hostResponse;
                string error = Ask(host, service, operation, build(host), out hostResponse);
                if (error != null)
                {
                    return error;
                }
            }
            return null;
        }

        /// <summary>
        /// Unless response failed, hands its job's work to the SMCore service of each target host after the reply, which
        /// gives the running job: the hosts report its progress (UpdateJobStatus) back here while they work. A host that
        /// fails the work fails the job.
        /// </summary>
        private TRes HandOn<TReq, TRes>(TRes response, List<SmHost> targets, string service, string operation, Func<SmHost, TReq> build)
            where TReq : SmRequestBase where TRes : SmResponse, new()
        {
            if (response.Result.Failed())
            {
                return response;
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                string error = AskEach<TReq, TRes>(targets, service, operation, build);
                if (error != null)
                {
                    lock (sync)
                    {
                        response.Job.Status = SmJobStatus.Failed;
                        response.Job.Error = error;
                        response.Job.EndTime = DateTime.Now;
                    }
                }
            });
            return response;
        }

        /// <summary>
        /// The registered hosts of a dataset's resources.
        /// </summary>
        private List<SmHost> HostsOf(SmProtectionGroup group)
        {
            return group == null ? new List<SmHost>() : hosts.Where(h => group.HostResourceMaping.Any(m => Same(m.HostName, h.HostName))).ToList();
        }

        #endregion

        #region IRbac: sessions, roles, RunAs accounts

        public SmLoginResponse Login(SmLoginRequest request)
        {
            return Call<SmLoginResponse>(request, response =>
            {
                SmUser u = request.UserOperationContext == null ? null : request.UserOperationContext.User;
                if (u == null || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password) || !Same(u.Name, user)
                    || SmEncryption.Decrypt(u.Name.ToLower(), u.Passphrase ?? string.Empty) != password)
                {
                    return "Invalid user name or password";
                }
                List<SmRole> userRoles = RolesOf(u.Name);
                SmRole role = string.IsNullOrEmpty(u.RoleName) ? userRoles.FirstOrDefault() : userRoles.Find(r => Same(r.Name, u.RoleName));
                if (role == null)
                {
                    return string.Format("No role {0} is assigned to user {1}", u.RoleName, u.Name);
                }
                var session = new SmUser { Name = u.Name, RoleName = role.Name, Token = Guid.NewGuid().ToString("N"), IsAdmin = role.Name == ApplicationTypeConstants.SnapAdminRole };
                sessions[session.Token] = session;
                response.User = session;
                return null;
            }, true);
        }

        public SmGetRolesByUserResponse GetRolesByUser(SmGetRolesByUserRequest request)
        {
            return Call<SmGetRolesByUserResponse>(request, response =>
            {
                response.Roles = RolesOf(request.User == null ? null : Key(request.User));
                return response.Roles.Count == 0 ? string.Format("No role is assigned to user {0}", request.User == null ? null : request.User.Name) : null;
            }, true);
        }

        public SmSetRoleCollectionResponse SetRoleCollection(SmSetRoleCollectionRequest request)
        {
            return Call<SmSetRoleCollectionResponse>(request, response =>
            {
                SmRoleCollection collection = request.RoleCollection;
                string name = collection == null || collection.Role == null ? null : collection.Role.Name;
                if (string.IsNullOrEmpty(name))
                {
                    return "A role name is required";
                }
                SmRole role = FindRole(name);
                if (request.IsNewRoleMode && role != null)
                {
                    return string.Format("Role {0} already exists", name);
                }
                if (!request.IsNewRoleMode && role == null)
                {
                    return string.Format("Role {0} does not exist", name);
                }
                if (role == null)
                {
                    role = new SmRole { Id = NextId(), Name = name };
                    roles.Add(role);
                }
                if (request.IsNewRoleMode || !string.IsNullOrEmpty(collection.Role.Description))
                {
                    role.Description = collection.Role.Description;
                }
                if (request.IsNewRoleMode || request.UnAssignPermissions)
                {
                    permissions[name] = collection.RoleAttributes ?? new List<SmRoleAttribute>();
                }
                if (request.UnAssignUsers)
                {
                    assignments.RemoveAll(a => a.Role == role && a.User.UserGroupObjectType == SmUserGroupObjectType.User);
                }
                if (request.UnAssignGroups)
                {
                    assignments.RemoveAll(a => a.Role == role && a.User.UserGroupObjectType == SmUserGroupObjectType.Group);
                }
                foreach (SmUser u in collection.AssignedUsers ?? new List<SmUser>())
                {
                    Assign(new List<SmUserRoleInfo> { new SmUserRoleInfo { User = u, Role = role } }, u.UserGroupObjectType);
                }
                foreach (SmUser u in collection.UnAssignedUsers ?? new List<SmUser>())
                {
                    assignments.RemoveAll(a => a.Role == role && Same(Key(a.User), Key(u)));
                }
                return null;
            });
        }

        public SmGetRoleResponse GetRole(SmGetRoleRequest request)
        {
            return Call<SmGetRoleResponse>(request, response =>
            {
                string name = request.Role == null ? null : request.Role.Name;
                response.Roles = roles.Where(r => string.IsNullOrEmpty(name) || Same(r.Name, name)).ToList();
                return response.Roles.Count == 0 && !string.IsNullOrEmpty(name) ? string.Format("Role {0} does not exist", name) : null;
            });
        }

        public SmDeleteRoleResponse DeleteRole(SmDeleteRoleRequest request)
        {
            return Call<SmDeleteRoleResponse>(request, response =>
            {
                foreach (SmRole r in request.Roles)
                {
                    SmRole role = FindRole(r.Name);
                    if (role == null)
                    {
                        return string.Format("Role {0} does not exist", r.Name);
                    }
                    roles.Remove(role);
                    permissions.Remove(role.Name);
                    assignments.RemoveAll(a => a.Role == role);
                    response.Role = role;
                }
                return null;
            });
        }

        public SmAssignUserToRoleResponse AssignUserToRole(SmAssignUserToRoleRequest request)
        {
            return Call<SmAssignUserToRoleResponse>(request, response => Assign(request.UserRoleInfos, SmUserGroupObjectType.User));
        }

        public SmAssignUserToRoleResponse AssignGroupToRole(SmAssignUserToRoleRequest request)
        {
            return Call<SmAssignUserToRoleResponse>(request, response => Assign(request.UserRoleInfos, SmUserGroupObjectType.Group));
        }

        public SmUnassignUserFromRoleResponse UnassignUserFromRole(SmUnassignUserFromRoleRequest request)
        {
            return Call<SmUnassignUserFromRoleResponse>(request, response => Unassign(request.UserRoleInfos, SmUserGroupObjectType.User));
        }

        public SmUnassignUserFromRoleResponse UnassignGroupFromRole(SmUnassignUserFromRoleRequest request)
        {
            return Call<SmUnassignUserFromRoleResponse>(request, response => Unassign(request.UserRoleInfos, SmUserGroupObjectType.Group));
        }

        public SmGetAssignedUsersResponse GetAssignedUsers(SmGetAssignedUsersRequest request)
        {
            return Call<SmGetAssignedUsersResponse>(request, response => { response.Users = Assigned(request.Role, SmUserGroupObjectType.User); return null; });
        }

        public SmGetAssignedUsersResponse GetAssignedGroups(SmGetAssignedUsersRequest request)
        {
            return Call<SmGetAssignedUsersResponse>(request, response => { response.Users = Assigned(request.Role, SmUserGroupObjectType.Group); return null; });
        }

        public SmGetAssignedRolesResponse GetAssignedRoles(SmGetAssignedRolesRequest request)
        {
            return Call<SmGetAssignedRolesResponse>(request, response => { response.Roles = RolesOf(request.User == null ? null : Key(request.User)); return null; });
        }

        public SmGetRoleAssignedPermissionsResponse GetRoleAssignedPermissions(SmGetRoleAssignedPermissionsRequest request)
        {
            return Call<SmGetRoleAssignedPermissionsResponse>(request, response =>
            {
                string name = request.Role == null ? null : request.Role.Name;
                if (FindRole(name) == null)
                {
                    return string.Format("Role {0} does not exist", name);
                }
                List<SmRoleAttribute> attributes;
                response.RoleAtributes = permissions.TryGetValue(name, out attributes) ? attributes : new List<SmRoleAttribute>();
                return null;
            });
        }

        public SmCreateRunAsAccountResponse CreateRunAsAccount(SmCreateRunAsAccountRequest request)
        {
            return Call<SmCreateRunAsAccountResponse>(request, response =>
            {
                if (request.Auth == null || string.IsNullOrEmpty(request.Auth.RunAsName))
                {
                    return "A RunAs name is required";
                }
                if (runAs.Any(a => Same(a.RunAsName, request.Auth.RunAsName)))
                {
                    return string.Format("RunAs account {0} already exists", request.Auth.RunAsName);
                }
                request.Auth.Id = long.Parse(NextId());
                runAs.Add(request.Auth);
                response.Auth = Copy(request.Auth);
                response.Auth.Passpharse = null;
                return null;
            });
        }

        public SmGetRunAsAccountResponse GetRunAsAccount(SmGetRunAsAccountRequest request)
        {
            return Call<SmGetRunAsAccountResponse>(request, response =>
            {
                string name = request.Auth == null ? null : request.Auth.RunAsName;
                response.Auths = runAs.Where(a => string.IsNullOrEmpty(name) || Same(a.RunAsName, name)).Select(Copy).ToList();
                response.Auths.ForEach(a => a.Passpharse = null);
                return response.Auths.Count == 0 && !string.IsNullOrEmpty(name) ? string.Format("RunAs account {0} does not exist", name) : null;
            });
        }

        public SmDeleteRunAsAccountResponse DeleteRunAsAccount(SmDeleteRunAsAccountRequest request)
        {
            return Call<SmDeleteRunAsAccountResponse>(request, response =>
                runAs.RemoveAll(a => Same(a.RunAsName, request.Auth == null ? null : request.Auth.RunAsName)) == 0
                    ? string.Format("RunAs account {0} does not exist", request.Auth == null ? null : request.Auth.RunAsName) : null);
        }

        #endregion

        #region ISMHostService: hosts, each the SMCore service on it

        public SmRegisterHostsResponse RegisterHost(SmRegisterHostsRequest request)
        {
            SmHost host = request.HostEx;
            var response = Call<SmRegisterHostsResponse>(request, r =>
                host == null || string.IsNullOrEmpty(host.HostName) ? "A host name is required"
                : hosts.Any(h => Same(h.HostName, host.HostName)) ? string.Format("Host {0} is already registered", host.HostName) : null);
            if (response.Result.Failed())
            {
                return response;
            }
            // The host's SMCore service, handed the host (Forward), tells what it is (cluster, hypervisor) and, when asked,
            // its plug-ins; a host it can't reach, or whose answer fails, isn't added.
            SmGetHostResponse info;
            SmDiscoverPluginResponse found = new SmDiscoverPluginResponse();
            try
            {
                info = Forward<SmGetHostRequest, SmGetHostResponse>(host, "SMCoreHostManagementService", "GetHostInfo",
                    new SmGetHostRequest { UserOperationContext = request.UserOperationContext });
                if (host.DiscoverPlugin && info != null && !info.Result.Failed())
                {
                    found = Forward<SmDiscoverPluginRequest, SmDiscoverPluginResponse>(host, "SMCoreHostManagementService", "DiscoverPlugin",
                        new SmDiscoverPluginRequest { UserOperationContext = request.UserOperationContext });
                }
            }
            catch (Exception ex)
            {
                response.Result = new SMResult(string.Format("Unable to reach the SMCore service on {0}: {1}", host.HostName, ex.Message));
                return response;
            }
            if (info == null || info.Result.Failed())
            {
                response.Result = new SMResult(info == null ? "No answer from the SMCore service on " + host.HostName : info.Result._message);
                return response;
            }
            if (found.Result.Failed())
            {
                response.Result = new SMResult(found.Result._message);
                return response;
            }
            SmHost facts = info.HostInfo.Hosts.FirstOrDefault();
            return Call<SmRegisterHostsResponse>(request, r =>
            {
                if (facts != null)
                {
                    host.ClusterHost = facts.ClusterHost;
                    host.ClusterName = facts.ClusterName;
                    host.Members = facts.Members;
                    host.HostBIOSID = facts.HostBIOSID;
                    host.HypervisorType = facts.HypervisorType;
                }
                // Each plug-in recorded gets the server's id for it (Get-SmLogs -PluginId names it).
                found.Plugins.ForEach(p => p.PluginInfoId = NextId());
                host.HostPluginInfos.AddRange(found.Plugins);
                host.HostId = long.Parse(NextId());
                host.Id = host.HostId.ToString();
                host.HostStatus = SmHostStatus.eHostUp;
                hosts.Add(host);
                r.HostInfo.Hosts.Add(host);
                return null;
            });
        }

        public SmGetHostResponse GetHosts(SmGetHostRequest request)
        {
            return Call<SmGetHostResponse>(request, response =>
            {
                List<SmHost> asked = request.HostInfo == null ? new List<SmHost>() : request.HostInfo.Hosts;
                response.HostInfo.Hosts = hosts.Where(h => asked.Count == 0 || asked.Any(a => Same(a.HostName, h.HostName))).ToList();
                return null;
            });
        }

        public SmUnRegisterHostsResponse UnRegisterHosts(SmUnRegisterHostsRequest request)
        {
            return Call<SmUnRegisterHostsResponse>(request, response =>
            {
                foreach (SmHost host in request.HostInfo.Hosts)
                {
                    if (hosts.RemoveAll(h => Same(h.HostName, host.HostName)) == 0)
                    {
                        return string.Format("Host {0} is not registered", host.HostName);
                    }
                }
                return null;
            });
        }

        #endregion

        #region ISMPolicy

        public SmCreatePolicyResponse CreatePolicy(SmCreatePolicyRequest request)
        {
            return Call<SmCreatePolicyResponse>(request, response =>
            {
                if (request.Policy == null || string.IsNullOrEmpty(request.Policy.Name))
                {
                    return "A policy name is required";
                }
                if (policies.Any(p => Same(p.Name, request.Policy.Name)))
                {
                    return string.Format("Policy {0} already exists", request.Policy.Name);
                }
                request.Policy.Id = NextId();
                policies.Add(OfItsType(request.Policy));
                response.Policy = request.Policy;
                return null;
            });
        }

        public SmGetPolicyResponse GetPolicy(SmGetPolicyRequest request)
        {
            return Call<SmGetPolicyResponse>(request, response =>
            {
                string name = request.Policy == null ? null : request.Policy.Name;
                IEnumerable<SmPolicy> found = policies;
                if (!string.IsNullOrEmpty(request.ProtectionGroupName))
                {
                    SmProtectionGroup group = groups.Find(g => Same(g.Name, request.ProtectionGroupName));
                    if (group == null)
                    {
                        return string.Format("Dataset {0} does not exist", request.ProtectionGroupName);
                    }
                    found = found.Where(p => group.Policies.Any(q => Same(q.Name, p.Name)));
                }
                response.PolicyInfo = found.Where(p => string.IsNullOrEmpty(name) || Same(p.Name, name)).ToList();
                return response.PolicyInfo.Count == 0 && !string.IsNullOrEmpty(name) ? string.Format("Policy {0} does not exist", name) : null;
            });
        }

        public SmModifyPolicyResponse ModifyPolicy(SmModifyPolicyRequest request)
        {
            return Call<SmModifyPolicyResponse>(request, response =>
            {
                int index = request.Policy == null ? -1 : policies.FindIndex(p => Same(p.Name, request.Policy.Name));
                if (index < 0)
                {
                    return string.Format("Policy {0} does not exist", request.Policy == null ? null : request.Policy.Name);
                }
                request.Policy.Id = policies[index].Id;
                request.Policy.DateCreated = policies[index].DateCreated;
                request.Policy.DateModified = DateTime.Now;
                // Set-SmPolicy sends the policy's plug-in type as the request's plug-in code.
                request.Policy.PluginPolicyType = request.PluginCode;
                policies[index] = OfItsType(request.Policy);
                response.Policy = request.Policy;
                return null;
            });
        }

        /// <summary>
        /// A policy is kept with the type of its class, as a backup policy's constructor sets its own.
        /// </summary>
        private static SmPolicy OfItsType(SmPolicy policy)
        {
            policy.PolicyType = policy is SmClonePolicy ? SmPolicyType.Clone : policy is SmVerificationPolicy ? SmPolicyType.Verification : policy.PolicyType;
            return policy;
        }

        public SmCopyPolicyResponse CopyPolicy(SmCopyPolicyRequest request)
        {
            return Call<SmCopyPolicyResponse>(request, response =>
            {
                SmPolicy source = request.Policy == null ? null : policies.Find(p => Same(p.Name, request.Policy.Name));
                if (source == null)
                {
                    return string.Format("Policy {0} does not exist", request.Policy == null ? null : request.Policy.Name);
                }
                if (string.IsNullOrEmpty(request.NewPolicyName) || policies.Any(p => Same(p.Name, request.NewPolicyName)))
                {
                    return string.Format("Policy {0} already exists", request.NewPolicyName);
                }
                SmPolicy copy = Copy(source);
                copy.Id = NextId();
                copy.Name = request.NewPolicyName;
                copy.DateCreated = copy.DateModified = DateTime.Now;
                policies.Add(copy);
                response.Policy = copy;
                return null;
            });
        }

        public SmDeletePolicyResponse DeletePolicy(SmDeletePolicyRequest request)
        {
            return Call<SmDeletePolicyResponse>(request, response =>
            {
                foreach (SmPolicy policy in request.Policies)
                {
                    if (policies.RemoveAll(p => Same(p.Name, policy.Name)) == 0)
                    {
                        return string.Format("Policy {0} does not exist", policy.Name);
                    }
                }
                return null;
            });
        }

        public SmvalidatePolicyResponse ValidatePolicy(SmvalidatePolicyRequest request)
        {
            // The commands ask this before they send a session token.
            return Call<SmvalidatePolicyResponse>(request, response =>
            {
                List<string> names = request.Policies ?? new List<string>();
                response.AvailablePolicies = policies.Where(p => names.Any(n => Same(n, p.Name))).ToList();
                response.Policies = names.Where(n => !policies.Any(p => Same(n, p.Name))).ToList();
                return response.Policies.Count > 0 ? string.Format("Policy {0} does not exist", string.Join(",", response.Policies)) : null;
            }, true);
        }

        public SmGetPolicySchedulerDetailsResponse GetPolicySchedulerDetails(SmGetPolicySchedulerDetailsRequest request)
        {
            // Asked, like ValidatePolicy, before a session token is sent: whether the named policies
            // schedule backups, and whether by the SQL Server agent (the application's scheduler).
            return Call<SmGetPolicySchedulerDetailsResponse>(request, response =>
            {
                List<SmSchedule> schedules = policies.Where(p => (request.Policies ?? new List<string>()).Any(n => Same(n, p.Name)))
                    .Select(p => p.Schedule).Where(s => s != null && s.SchedulerType != SmSchedulerType.None).ToList();
                response.KeyValue = new List<SmKeyValue>
                {
                    new SmKeyValue { Key = "HasScheduler", Value = (schedules.Count > 0).ToString() },
                    new SmKeyValue { Key = ApplicationTypeConstants.IS_SQL_SCHEDULER, Value = schedules.Any(s => s.AppType == true).ToString() }
                };
                return null;
            }, true);
        }

        #endregion

        #region IProtectionGroup: datasets

        public SmCreateProtectionGroupResponse CreateProtectionGroup(SmCreateProtectionGroupRequest request)
        {
            var schedules = new List<Tuple<SmHost, SmCreatePolicyRequest>>();
            var created = Call<SmCreateProtectionGroupResponse>(request, response =>
            {
                SmProtectionGroup group = request.ProtectionGroup;
                if (group == null || string.IsNullOrEmpty(group.Name))
                {
                    return "A dataset name is required";
                }
                if (groups.Any(g => Same(g.Name, group.Name)))
                {
                    return string.Format("Dataset {0} already exists", group.Name);
                }
                SmPolicy missing = group.Policies.Find(p => !policies.Any(q => Same(q.Name, p.Name)));
                if (missing != null)
                {
                    return string.Format("Policy {0} does not exist", missing.Name);
                }
                group.Id = NextId();
                group.CreationTime = group.ModificationTime = DateTime.Now;
                groups.Add(group);
                response.ProtectionGroup = Resolved(group);
                // Each scheduled policy is scheduled on the dataset's hosts, to run as the dataset's scheduler RunAs account.
                SmAuth account = group.Auth == null ? null : runAs.Find(a => Same(a.RunAsName, group.Auth.RunAsName));
                SmUser session = Session(request);
                foreach (SmPolicy policy in response.ProtectionGroup.Policies.Where(p => p.Schedule != null && p.Schedule.SchedulerType != SmSchedulerType.None))
                {
                    SmPolicy scheduled = Copy(policy);
                    scheduled.Schedule.TaskName = string.Format("{0}_{1}", group.Name, policy.Name);
                    scheduled.Schedule.UserName = account == null ? null : account.UserName;
                    scheduled.Schedule.Password = account == null ? null : account.Passpharse;
                    foreach (SmHost host in hosts.Where(h => group.HostResourceMaping.Any(m => Same(m.HostName, h.HostName))))
                    {
                        var context = new SmUserOperationContext { User = new SmUser { Name = session.Name, RoleName = session.RoleName } };
                        schedules.Add(Tuple.Create(host, new SmCreatePolicyRequest { Policy = scheduled, ProtectionGroupName = group.Name, UserOperationContext = context }));
                    }
                }
                return null;
            });
            // The host's SMCore service registers the task whose job launcher runs New-SmBackup with a token of this session.
            foreach (var schedule in schedules)
            {
                SmCreatePolicyResponse hostResponse;
                try
                {
                    hostResponse = Forward<SmCreatePolicyRequest, SmCreatePolicyResponse>(schedule.Item1, "SMCorePolicyService", "CreatePolicy", schedule.Item2);
                }
                catch (Exception ex)
                {
                    created.Result = new SMResult(string.Format("Unable to reach the SMCore service on {0}: {1}", schedule.Item1.HostName, ex.Message));
                    break;
                }
                if (hostResponse != null && hostResponse.Result.Failed())
                {
                    created.Result = hostResponse.Result;
                    break;
                }
            }
            return created;
        }

        public SmGetProtectionGroupsResponse GetProtectionGroups(SmGetProtectionGroupsRequest request)
        {
            return Call<SmGetProtectionGroupsResponse>(request, response =>
            {
                string name = request.ProtectionGroup == null ? null : request.ProtectionGroup.Name;
                response.ProtectionGroups = groups.Where(g => string.IsNullOrEmpty(name) || Same(g.Name, name)).Select(Resolved).ToList();
                return response.ProtectionGroups.Count == 0 && !string.IsNullOrEmpty(name) ? string.Format("Dataset {0} does not exist", name) : null;
            });
        }

        public SmModifyProtectionGroupResponse ModifyProtectionGroup(SmModifyProtectionGroupRequest request)
        {
            return Call<SmModifyProtectionGroupResponse>(request, response =>
            {
                SmProtectionGroup changed = request.ProtectionGroup;
                int index = changed == null ? -1 : groups.FindIndex(g => Same(g.Name, changed.Name));
                if (index < 0)
                {
                    return string.Format("Dataset {0} does not exist", changed == null ? null : changed.Name);
                }
                SmProtectionGroup old = groups[index];
                if (request.SkipPolicyModification)
                {
                    changed.Policies = old.Policies;
                }
                SmPolicy missing = changed.Policies.Find(p => !policies.Any(q => Same(q.Name, p.Name)));
                if (missing != null)
                {
                    return string.Format("Policy {0} does not exist", missing.Name);
                }
                if (changed.HostResourceMaping.Count == 0 || (request.Context != null && request.Context["SkipResourceModification", Types._bool] == true.ToString()))
                {
                    changed.HostResourceMaping = old.HostResourceMaping;
                }
                changed.Description = changed.Description ?? old.Description;
                changed.Id = old.Id;
                changed.CreationTime = old.CreationTime;
                changed.ModificationTime = DateTime.Now;
                groups[index] = changed;
                return null;
            });
        }

        public SmDeleteProtectionGroupResponse DeleteProtectionGroup(SmDeleteProtectionGroupRequest request)
        {
            var schedules = new List<Tuple<SmHost, SmDeletePolicyRequest>>();
            var deleted = Call<SmDeleteProtectionGroupResponse>(request, response =>
            {
                foreach (SmProtectionGroup asked in request.protectionGroups)
                {
                    SmProtectionGroup group = groups.Find(g => Same(g.Name, asked.Name));
                    if (group == null)
                    {
                        return string.Format("Dataset {0} does not exist", asked.Name);
                    }
                    groups.Remove(group);
                    // The tasks that its hosts registered for its scheduled policies go with it.
                    foreach (SmPolicy policy in Resolved(group).Policies.Where(p => p.Schedule != null && p.Schedule.SchedulerType != SmSchedulerType.None))
                    {
                        SmPolicy scheduled = Copy(policy);
                        scheduled.Schedule.TaskName = string.Format("{0}_{1}", group.Name, policy.Name);
                        HostsOf(group).ForEach(host => schedules.Add(Tuple.Create(host, new SmDeletePolicyRequest
                        {
                            Policies = new List<SmPolicy> { scheduled }, ProtectionGroupName = group.Name, UserOperationContext = request.UserOperationContext
                        })));
                    }
                }
                return null;
            });
            foreach (var schedule in schedules)
            {
                SmDeletePolicyResponse hostResponse;
                string error = Ask(schedule.Item1, "SMCorePolicyService", "DeletePolicy", schedule.Item2, out hostResponse);
                if (error != null)
                {
                    deleted.Result = new SMResult(error);
                }
            }
            return deleted;
        }

        #endregion

        #region ISMStorageService: storage connections, handed on to the hosts

        public SmAddStorageConnectionResponse AddStorageConnection(SmAddStorageConnectionRequest request)
        {
            List<SmHost> known = null;
            var response = Call<SmAddStorageConnectionResponse>(request, r =>
            {
                SDStorageSystemId connection = request.StorageConnection;
                if (connection == null || string.IsNullOrEmpty(connection.Name))
                {
                    return "A storage system name is required";
                }
                SDStorageSystemId old = storage.Find(s => Same(s.Name, connection.Name));
                connection.Id = old != null ? old.Id : long.Parse(NextId());
                storage.Remove(old);
                storage.Add(connection);
                r.StorageConnection = Copy(connection);
                r.StorageConnection.Passphrase = null;
                known = hosts.ToList();
                return null;
            });
            // Each host's SMCore service fetches the server's connections (GetStorageConnection) into its caches, after
            // this reply.
            foreach (SmHost host in known ?? new List<SmHost>())
            {
                ThreadPool.QueueUserWorkItem(state =>
                {
                    string error;
                    try
                    {
                        var hostResponse = Forward<SmGetStorageConnectionRequest, SmGetStorageConnectionResponse>(host, "SMCoreCacheService",
                            "GetStorageConnection", new SmGetStorageConnectionRequest { UserOperationContext = request.UserOperationContext });
                        error = hostResponse == null ? "no answer" : hostResponse.Result._message;
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                    if (!string.IsNullOrEmpty(error))
                    {
                        Console.WriteLine("Storage connection {0} on host {1}: {2}", request.StorageConnection.Name, host.HostName, error);
                    }
                });
            }
            return response;
        }

        public SmGetStorageConnectionResponse GetStorageConnection(SmGetStorageConnectionRequest request)
        {
            return Call<SmGetStorageConnectionResponse>(request, response =>
            {
                List<SDStorageSystemId> asked = request.StorageConnection ?? new List<SDStorageSystemId>();
                foreach (SDStorageSystemId connection in storage.Where(s => asked.Count == 0 || asked.Any(a => Same(a.Name, s.Name))))
                {
                    SDStorageSystemId sent = Copy(connection);
                    // The host decrypts the passphrase under the storage user name.
                    sent.Passphrase = SmEncryption.Encrypt(sent.UserName, connection.Passphrase ?? string.Empty);
                    response.StorageContext.Add(new SmStorageContext { UserOperationContext = request.UserOperationContext, StorageConnection = sent });
                }
                return null;
            });
        }

        #endregion

        #region ISMBackupService, ISmBackupRepository: backups run by the hosts, registered back here

        public SmCreateBackupResponse CreateBackup(SmCreateBackupRequest request)
        {
            SmProtectionGroup group = null;
            SmPolicy policy = null;
            List<SmHost> targets = null;
            var contexts = new Dictionary<SmHost, SmUserOperationContext>();
            var response = Call<SmCreateBackupResponse>(request, r =>
            {
                group = groups.Find(g => request.ProtectionGroup != null && Same(g.Name, request.ProtectionGroup.Name));
                if (group == null)
                {
                    return string.Format("Dataset {0} does not exist", request.ProtectionGroup == null ? null : request.ProtectionGroup.Name);
                }
                policy = policies.Find(p => request.Policy != null && Same(p.Name, request.Policy.Name));
                if (policy == null)
                {
                    return string.Format("Policy {0} does not exist", request.Policy == null ? null : request.Policy.Name);
                }
                var names = group.HostResourceMaping.Select(m => m.HostName).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (names.Count == 0)
                {
                    return string.Format("Dataset {0} has no resources", group.Name);
                }
                string unknown = names.Find(n => !hosts.Any(h => Same(h.HostName, n)));
                if (unknown != null)
                {
                    return string.Format("Host {0} is not registered", unknown);
                }
                targets = HostsOf(group);
                // A host's plug-ins act as the host's RunAs account.
                targets.ForEach(host => contexts[host] = AsHost(host, request));
                group = ForHost(group);
                r.Job = StartJob(request, "Backup", string.Format("Backup of dataset {0} with policy {1}", group.Name, policy.Name), group.Name, policy.Name);
                return null;
            });
            return HandOn(response, targets, "ProtectionService", "CreateBackup", host => new SmCreateBackupRequest
            {
                ProtectionGroup = group,
                Policy = policy,
                BackupName = request.BackupName,
                PluginCode = policy.PluginPolicyType,
                Job = response.Job,
                UserOperationContext = contexts[host]
            });
        }

        public SmRegisterBackupResponse RegisterBackups(SmRegisterBackupRequest request)
        {
            return Call<SmRegisterBackupResponse>(request, response =>
            {
                if (request.BackupInfo == null || request.BackupInfo.PrimaryBackup == null)
                {
                    return "No backup to register";
                }
                JobRecord record = request.Job == null ? null : jobs.Find(j => j.Job.Id == request.Job.Id);
                foreach (SmBackup backup in new[] { request.BackupInfo.PrimaryBackup }.Concat(request.BackupInfo.CoBackups ?? new List<SmBackup>()))
                {
                    backup.BackupId = string.IsNullOrEmpty(backup.BackupId) ? NextId() : backup.BackupId;
                    backup.JobId = backup.JobId ?? (request.Job == null ? (long?)null : request.Job.Id);
                    if (record != null)
                    {
                        backup.ProtectionGroupName = backup.ProtectionGroupName ?? record.Dataset;
                        backup.PolicyName = backup.PolicyName ?? record.Policy;
                    }
                    backups.Add(backup);
                }
                return null;
            });
        }

        public SmGetBackupResponse GetBackups(SmGetBackupRequest request)
        {
            return Call<SmGetBackupResponse>(request, response =>
            {
                SmBackup asked = request.Backup ?? new SmBackup();
                SmObject app = request.AppObject;
                response.Backups = backups.Where(b =>
                    (string.IsNullOrEmpty(asked.BackupName) || Same(b.BackupName, asked.BackupName))
                    && (string.IsNullOrEmpty(asked.BackupId) || b.BackupId == asked.BackupId)
                    && (app == null || b.BackupComponents.Any(c => c.ComponentObject != null
                        && (string.IsNullOrEmpty(app.Name) || Same(c.ComponentObject.Name, app.Name))
                        && (string.IsNullOrEmpty(app.Id) || c.ComponentObject.Id == app.Id)))).ToList();
                return null;
            });
        }

        #endregion

        #region IJobStatus (the hosts' job reports), ISMReportService

        public SmUpdateJobStatusResponse UpdateJobStatus(SmUpdateJobStatusRequest request)
        {
            // The hosts report status without a session.
            return Call<SmUpdateJobStatusResponse>(request, response =>
            {
                JobRecord record = jobs.Find(j => j.Job.Id == request.JobId);
                if (record == null)
                {
                    return string.Format("Job {0} does not exist", request.JobId);
                }
                if (string.IsNullOrEmpty(request.Level))
                {
                    SmJob job = record.Job;
                    job.PercentageCompleted = request.PercentageCompleted >= 0 ? request.PercentageCompleted : job.PercentageCompleted;
                    job.Status = request.Status != SmJobStatus.None ? request.Status : job.Status;
                    job.StartTime = request.StartTime ?? job.StartTime;
                    job.EndTime = request.EndTime ?? job.EndTime;
                    job.Error = string.IsNullOrEmpty(request.ErrorMessage) ? job.Error : request.ErrorMessage;
                    return null;
                }
                SmJobTask task = record.Job.Tasks.Find(t => t.Level == request.Level);
                if (task == null)
                {
                    task = new SmJobTask { JobId = request.JobId, Level = request.Level, Name = request.Name };
                    record.Job.Tasks.Add(task);
                }
                task.PercentageCompleted = request.PercentageCompleted >= 0 ? request.PercentageCompleted : task.PercentageCompleted;
                task.Status = request.Status != SmJobStatus.None ? request.Status : task.Status;
                task.StartTime = request.StartTime ?? task.StartTime;
                task.EndTime = request.EndTime ?? task.EndTime;
                task.Error = string.IsNullOrEmpty(request.ErrorMessage) ? task.Error : request.ErrorMessage;
                return null;
            }, true);
        }

        public SmResponse MarkJobComplete(SmMarkJobCompleteRequest request)
        {
            return Call<SmResponse>(request, response =>
            {
                JobRecord record = jobs.Find(j => j.Job.Id == request.JobId);
                if (record == null)
                {
                    return string.Format("Job {0} does not exist", request.JobId);
                }
                record.Job.EndTime = record.Job.EndTime ?? DateTime.Now;
                // A host that ends its part (handler PostExecute) after its workflow failed early, or never ran,
                // has posted no final status: a job still under way then failed there.
                SmJobStatus status = record.Job.Status;
                if (status == SmJobStatus.Running || status == SmJobStatus.RunningWithErrors || status == SmJobStatus.Queued
                    || status == SmJobStatus.New || status == SmJobStatus.None)
                {
                    SmJobTask failed = record.Job.Tasks.Find(t => t.Status == SmJobStatus.Failed && !string.IsNullOrEmpty(t.Error));
                    record.Job.Status = SmJobStatus.Failed;
                    record.Job.Error = !string.IsNullOrEmpty(record.Job.Error) ? record.Job.Error : failed != null ? failed.Error
                        : string.Format("Host {0} ended the job without reporting a result (see its SMCore job log)",
                            hosts.Where(h => h.HostId == request.HostId).Select(h => h.HostName).FirstOrDefault() ?? request.HostId.ToString());
                }
                return null;
            }, true);
        }

        public SmCreateJobSummaryReportResponse CreateJobSummaryReport(SmCreateJobSummaryReportRequest request)
        {
            return Call<SmCreateJobSummaryReportResponse>(request, response =>
            {
                var found = jobs.Where(j => (request.JobId == null || j.Job.Id == request.JobId)
                    && (request.Date == null || (j.Job.StartTime.HasValue && j.Job.StartTime.Value.Date == request.Date.Value.Date))).ToList();
                response.Date = request.Date;
                response.JobsCount = found.Count;
                response.SucceededJobsCount = found.Count(j => j.Job.Status == SmJobStatus.Completed || j.Job.Status == SmJobStatus.Warning);
                response.FailedJobsCount = found.Count(j => j.Job.Status == SmJobStatus.Failed);
                response.PendingJobsCount = found.Count - response.SucceededJobsCount - response.FailedJobsCount;
                response.Jobs = found.Select(j => new SmJobSummary
                {
                    SmJobId = j.Job.Id,
                    JobCreatedDateTime = j.Job.StartTime,
                    JobStartDateTime = j.Job.StartTime,
                    JobEndDateTime = j.Job.EndTime,
                    JobName = j.Job.Name,
                    Status = j.Job.Status.ToString(),
                    IsScheduled = j.Job.IsScheduled,
                    JobError = j.Job.Error,
                    JobType = j.Type,
                    PolicyName = j.Policy
                }).ToList();
                return null;
            });
        }

        #endregion
    }
}

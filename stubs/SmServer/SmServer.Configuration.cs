// Stand-in for the central management server that the Sm* commands call: the operations that set the
// server up around its hosts, answered from its own state in memory: a user's permissions, the RunAs
// accounts of resources, verification servers, plug-ins installed on hosts (recorded; no package runs),
// the downloads in the plug-in repository, a plug-in's configuration (carried to the plug-in with each
// host request, in the host's plug-in list), storage connection removal, and the repository queries,
// which it can't run: it keeps no repository database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrContracts.Contracts;

namespace SmServer
{
    public partial class SmServer
    {
        private readonly List<SmAuthInfo> resourceRunAs = new List<SmAuthInfo>();
        private readonly List<SmVerificationServer> verificationServers = new List<SmVerificationServer>();

        #region IRbac: a user's permissions, the RunAs accounts of resources

        public SmGetUserAssignedPermissionsResponse GetUserAssignedPermissions(SmGetUserAssignedPermissionsRequest request)
        {
            // The permissions of the roles assigned to the user.
            return Call<SmGetUserAssignedPermissionsResponse>(request, response =>
            {
                List<SmRole> userRoles = RolesOf(request.User.Name);
                List<SmRoleAttribute> held;
                response.RoleAttributes = userRoles.SelectMany(r => permissions.TryGetValue(r.Name, out held) ? held : new List<SmRoleAttribute>())
                    .GroupBy(p => (p.Name + "," + p.AttribCode).ToLower()).Select(g => g.First()).ToList();
                return userRoles.Count == 0 ? string.Format("No role is assigned to user {0}", request.User.Name) : null;
            });
        }

        public SmAuthResponse GetObjectAuthentication(SmAuthRequest request)
        {
            return Call<SmAuthResponse>(request, response =>
            {
                string host = request.HostEx.HostName;
                if (!string.IsNullOrEmpty(host) && !hosts.Any(h => Same(h.HostName, host)))
                {
                    return string.Format("Host {0} is not registered", host);
                }
                string name = request.AuthInfos.Select(a => a.AppObject.Name).FirstOrDefault();
                response.AuthInfos = resourceRunAs.Where(a => (string.IsNullOrEmpty(host) || Same(a.AppObject.Host, host))
                    && (name == null || Same(a.AppObject.Name, name) || Same(a.AppObject.Id, name))).Select(Copy).ToList();
                return null;
            });
        }

        public SmAuthResponse SetObjectAuthentication(SmAuthRequest request)
        {
            // Each resource named (one the server knows) takes the RunAs account given by its id or name.
            return Call<SmAuthResponse>(request, response =>
            {
                List<SmObject> known = KnownResources();
                foreach (SmAuthInfo info in request.AuthInfos)
                {
                    SmAuth account = runAs.Find(a => info.Auth.Id != 0 ? a.Id == info.Auth.Id : Same(a.RunAsName, info.Auth.RunAsName));
                    if (account == null)
                    {
                        return string.Format("RunAs account {0} does not exist", info.Auth.Id != 0 ? info.Auth.Id.ToString() : info.Auth.RunAsName);
                    }
                    SmObject resource = known.Find(o => Same(o.Id, info.AppObject.Id) || Same(o.Name, info.AppObject.Id));
                    if (resource == null)
                    {
                        return string.Format("Resource {0} is not known: name it in a dataset or discover it (Get-SmResources)", info.AppObject.Id);
                    }
                    var set = new SmAuthInfo
                    {
                        AppObject = new SmObject(resource.Name, resource.Type) { Id = resource.Id ?? resource.Name, Host = resource.Host },
                        Auth = Copy(account)
                    };
                    set.Auth.Passpharse = null;
                    resourceRunAs.RemoveAll(a => Same(a.AppObject.Host, resource.Host) && Same(a.AppObject.Id, set.AppObject.Id));
                    resourceRunAs.Add(set);
                    response.AuthInfos.Add(Copy(set));
                }
                return null;
            });
        }

        public SmAuthResponse RemoveObjectAuthentication(SmAuthRequest request)
        {
            return Call<SmAuthResponse>(request, response =>
            {
                foreach (SmAuthInfo info in request.AuthInfos)
                {
                    Predicate<SmAuthInfo> named = a => Same(a.AppObject.Id, info.AppObject.Id) || Same(a.AppObject.Name, info.AppObject.Id);
                    response.AuthInfos.AddRange(resourceRunAs.FindAll(named));
                    if (resourceRunAs.RemoveAll(named) == 0)
                    {
                        return string.Format("Resource {0} has no RunAs account", info.AppObject.Id);
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// The resources this server knows, each with its host: discovered on a host, named in a dataset, or the SQL
        /// instance of a database there.
        /// </summary>
        private List<SmObject> KnownResources()
        {
            var named = groups.SelectMany(g => ForHost(g).HostResourceMaping.SelectMany(m => m.AppObjects.Select(o =>
            {
                o.Host = o.Host ?? m.HostName;
                return o;
            }))).ToList();
            var instances = named.OfType<SmSqlDb>().Select(db => new SmObject(db.SQLInstance, SmObjectType.SQL_Instance.ToString()) { Host = db.Host });
            return discovered.Concat(named).Concat(instances).ToList();
        }

        #endregion

        #region ISMVericationMgtService: verification servers

        public SmRegisterVerificationServerResponse RegisterVerificationServer(SmRegisterVerificationServerRequest request)
        {
            // A verification server is a plug-in of a registered host (the one the request names), where backups are mounted.
            return Call<SmRegisterVerificationServerResponse>(request, response =>
            {
                SmVerificationServer server = request.verifySvr;
                SmHost host = hosts.Find(h => Same(h.HostName, request.HostEx.HostName));
                SmPluginCode code = request.HostEx.HostPluginInfos[0].PluginCode;
                SmPluginInfo plugin = host == null ? null : host.HostPluginInfos.Find(p => p.PluginCode == code);
                if (verificationServers.Any(v => Same(v.VerificationServerName, server.VerificationServerName)))
                {
                    return string.Format("Verification server {0} already exists", server.VerificationServerName);
                }
                if (plugin == null)
                {
                    return host == null ? string.Format("Host {0} is not registered", request.HostEx.HostName)
                        : string.Format("Plug-in {0} is not installed on host {1}", code, host.HostName);
                }
                if (server.Auth != null && !runAs.Any(a => Same(a.RunAsName, server.Auth.RunAsName)))
                {
                    return string.Format("RunAs account {0} does not exist", server.Auth.RunAsName);
                }
                server.Id = NextId();
                server.Host = host.HostName;
                server.VerifySvrPlugin = Copy(plugin);
                server.VerifySvrPlugin.HostName = host.HostName;
                verificationServers.Add(server);
                response.verifySvr = server;
                return null;
            });
        }

        public SmGetVerificationServerResponse GetVerificationServers(SmGetVerificationServerRequest request)
        {
            return Call<SmGetVerificationServerResponse>(request, response =>
            {
                List<SmVerificationServer> asked = request.VerifySvrInfo.VerifySvrs;
                SmVerificationServer missing = asked.Find(a => !verificationServers.Any(v => Same(v.VerificationServerName, a.VerificationServerName)));
                response.VerifySvrInfo = new SmVerificationServerInfo
                {
                    VerifySvrs = verificationServers.Where(v => asked.Count == 0 || asked.Any(a => Same(a.VerificationServerName, v.VerificationServerName))).ToList()
                };
                return missing != null ? string.Format("Verification server {0} does not exist", missing.VerificationServerName) : null;
            });
        }

        public SmUnRegisterVerificationServerResponse UnRegisterVerificationServer(SmUnRegisterVerificationServerRequest request)
        {
            return Call<SmUnRegisterVerificationServerResponse>(request, response =>
            {
                foreach (SmVerificationServer asked in request.VerifySvrInfo.VerifySvrs)
                {
                    if (verificationServers.RemoveAll(v => Same(v.VerificationServerName, asked.VerificationServerName)) == 0)
                    {
                        return string.Format("Verification server {0} does not exist", asked.VerificationServerName);
                    }
                }
                return null;
            });
        }

        #endregion

        #region IPlugin, ISMHostService: plug-ins installed on hosts, downloads, plug-in configuration

        public SmInstallPluginOnHostsResponse InstallPluginOnHosts(SmInstallPluginOnHostsRequest request)
        {
            // The packages' plug-ins are recorded on the hosts (as Uninstall-SmPlugin takes them off); no package is run.
            return Call<SmInstallPluginOnHostsResponse>(request, response =>
            {
                SmHost unknown = request.InstallHosts.Find(i => !hosts.Any(h => Same(h.HostName, i.HostName)));
                if (unknown != null)
                {
                    return string.Format("Host {0} is not registered", unknown.HostName);
                }
                SmPluginPackage noAccount = request.PluginPackages.Find(p => p.Auth != null && !string.IsNullOrEmpty(p.Auth.RunAsName)
                    && !runAs.Any(a => Same(a.RunAsName, p.Auth.RunAsName)));
                if (noAccount != null)
                {
                    return string.Format("RunAs account {0} does not exist", noAccount.Auth.RunAsName);
                }
                foreach (SmHost host in hosts.Where(h => request.InstallHosts.Any(i => Same(i.HostName, h.HostName))))
                {
                    foreach (SmPluginPackage package in request.PluginPackages)
                    {
                        var code = (SmPluginCode)Enum.Parse(typeof(SmPluginCode), package.Family_Short_Name);
                        if (host.HostPluginInfos.Any(p => p.PluginCode == code))
                        {
                            return string.Format("Plug-in {0} is already installed on host {1}", code, host.HostName);
                        }
                        host.HostPluginInfos.Add(new SmPluginInfo
                        {
                            PluginInfoId = NextId(), PluginCode = code, HostName = host.HostName, GUID = package.Plugin_GUID, InstallPath = package.InstallPath,
                            Port = package.Port, TCPPort = package.TCPPort, Auth = package.Auth ?? new SmAuth(),
                            PluginInstallStatus = SmPluginInstallStatus.ePluginStatusInstalled, DateCreated = DateTime.Now
                        });
                    }
                }
                return null;
            });
        }

        public SmGetPluginPackageResponse GetPluginPackage(SmGetPluginPackageRequest request)
        {
            // This server's package, with the files of the download repository as its plug-in packages; the plug-in
            // families are those of the hosts' plug-ins; the compatibility file's version as GetCFFromNOW reads it.
            string file = Environment.GetEnvironmentVariable("SMSERVER_COMPATIBILITY_FILE");
            return Call<SmGetPluginPackageResponse>(request, response =>
            {
                if (!Directory.Exists(repository))
                {
                    return string.Format("The download repository {0} does not exist", repository);
                }
                response.CF_Version = string.IsNullOrEmpty(file) || !File.Exists(file) ? null : File.ReadLines(file).FirstOrDefault();
                var assembly = typeof(SmServer).Assembly.GetName();
                var package = new SmSMSPackage { SMS_Name = assembly.Name, Version = assembly.Version.ToString(), Repository_Path = repository, Downloaded = true, IsCurrent = true };
                package.SupportedPluginPackages.AddRange(Directory.GetFiles(repository).OrderBy(f => f).Select(f => new SmPluginPackage
                {
                    Plugin_Name = Path.GetFileName(f), Repository_Path = f, Downloaded = true
                }));
                response.SmSMSPackages.Add(package);
                response.SmSMSPluginFamilies = hosts.SelectMany(h => h.HostPluginInfos).GroupBy(p => p.PluginCode)
                    .Select(g => new SmSMSPluginFamily { Family_Short_Name = g.Key.ToString(), Family_Name = g.Select(p => p.PluginName).FirstOrDefault(n => n != null) }).ToList();
                return null;
            });
        }

        public SmIsHostClusterResponse IsHostCluster(SmIsHostClusterRequest request)
        {
            // Asked without a session token. A host runs under a hypervisor when its facts name one; its
            // virtualization plug-in is configured when the host holds it.
            return Call<SmIsHostClusterResponse>(request, response =>
            {
                SmHost host = hosts.Find(h => Same(h.HostName, request.HostEx.HostName));
                if (host == null)
                {
                    return string.Format("Host {0} is not registered", request.HostEx.HostName);
                }
                response.ISCluster = !string.IsNullOrEmpty(host.ClusterName);
                response.VirtualizationPluginStatus = string.IsNullOrEmpty(host.HypervisorType) ? VirtualizationPluginStatus.NotApplicable
                    : host.HostPluginInfos.Any(p => p.PluginCode == SmPluginCode.VSC) ? VirtualizationPluginStatus.Configured : VirtualizationPluginStatus.NotConfigured;
                return null;
            }, true);
        }

        public SmConfigureServiceResponse UpdatePluginInfo(SmConfigureServiceRequest request)
        {
            // The SQL plug-in's configuration (its log folders) is kept with the host's plug-in, which every request
            // handed to the host carries: the plug-in reads it there.
            return Call<SmConfigureServiceResponse>(request, response =>
            {
                SmHost host = hosts.Find(h => Same(h.HostName, request.HostEx.HostName));
                SmPluginInfo plugin = host == null ? null : host.HostPluginInfos.Find(p => p.PluginCode == SmPluginCode.SMSQL);
                if (plugin == null)
                {
                    return host == null ? string.Format("Host {0} is not registered", request.HostEx.HostName)
                        : string.Format("Plug-in {0} is not installed on host {1}", SmPluginCode.SMSQL, host.HostName);
                }
                plugin.PluginConfiguration = request.Configuration;
                plugin.DateModified = DateTime.Now;
                return null;
            });
        }

        #endregion

        #region ISMStorageService, IPlugin: storage connection removal, repository queries

        public SmRemoveStorageConnectionResponse RemoveStorageConnection(SmRemoveStorageConnectionRequest request)
        {
            return Call<SmRemoveStorageConnectionResponse>(request, response =>
            {
                foreach (SDStorageSystemId connection in request.StorageConnections)
                {
                    if (storage.RemoveAll(s => Same(s.Name, connection.Name)) == 0)
                    {
                        return string.Format("Storage connection {0} does not exist", connection.Name);
                    }
                }
                return null;
            });
        }

        public SmExecuteQueryResponse ExecuteQuery(SmExecuteQueryRequest request)
        {
            return Call<SmExecuteQueryResponse>(request, response =>
                "The management server stand-in keeps no repository database: the query is not run");
        }

        #endregion
    }
}

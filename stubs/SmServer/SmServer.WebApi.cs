// Stand-in for the central management server's Web API that the Sm* commands reach through 008's
// LogsProxy, EmsProxy and RepositoryProxy: POST {base}/services/{controller}/{action}, the request and
// the reply as JSON, a log download as a zip
// (RepositoryManagement, which its proxy calls as the .svc services, is served by the WCF host). The
// server's side of SMCore's Logs, Ems and RepositoryManagement controllers, kept in memory: log settings
// (a host's and its plug-ins' handed on to them), log downloads (its own log; the hosts' plug-in and job
// logs through their SMCore service), the data collection EMS settings and sending (through the hosts'
// SMCore services), and backups of its own repository (the lists it keeps) and restores from them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using SMCoreContracts;
using SMCoreContracts.Ems;
using SMCoreContracts.Logs;
using SnapManager.Rbac;
using SnapMgrContracts;
using SnapMgrHelper;

namespace SmServer
{
    public partial class SmServer : IRepositoryManagement
    {
        private class RepositoryBackup
        {
            public string Name;
            public SmProtectRepositoryRequest Protection;
            public string Image;
        }

        /// <summary>
        /// A repository image: every object once, with its type, so that lists sharing an object share its copy.
        /// </summary>
        private static readonly JsonSerializerSettings ImageSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private readonly List<LogSettings> logSettings = new List<LogSettings>();
        private readonly List<RepositoryBackup> repositoryBackups = new List<RepositoryBackup>();
        private string emsTarget;
        private bool emsEnabled;
        private SmSetDataCollectionEmsScheduleRequest emsSchedule;

        /// <summary>
        /// Answers a Web API action: a response, the bytes of a zip, or null for an action it does not know.
        /// body is the request as JSON.
        /// </summary>
        internal object Answer(string controller, string action, string body)
        {
            T Body<T>() => JsonConvert.DeserializeObject<T>(body);
            switch ((controller + "/" + action).ToLowerInvariant())
            {
                case "logs/getserverlogs": return Zip(new[] { ServerLogEntry() });
                // With each host's plug-ins, its agent: the SMCore service's host management service zips its own logs.
                case "logs/getalllogs": return Zip(new[] { ServerLogEntry() }.Concat(HostsNow().SelectMany(h => h.HostPluginInfos.Concat(new[] { new SmPluginInfo
                    { PluginCode = SmPluginCode.SMCore, HostName = h.HostName, EndpointURI = HostUrl(h, "SMCoreHostManagementService") } }).Select(p => PluginLogs(h, p)))));
                case "logs/getpluginlogs": return PluginLogs(Body<SmGetPluginLogsRequest>()).Item2;
                case "logs/getjoblogs": return JobLogs(Body<SmGetJobLogsRequest>());
                case "logs/getlogsettings": return GetLogSettings(Body<SmGetLogSettingsRequest>());
                case "logs/setlogsettings": return SetLogSettings(Body<SmSetLogSettingsRequest>());
                case "ems/getdatacollectionemstarget":
                    return Call<SmGetDataCollectionEmsTargetResponse>(null, r => { r.Target = emsTarget; return null; }, true);
                case "ems/setdatacollectionemstarget":
                    var target = Body<SmSetDataCollectionEmsTargetRequest>();
                    return Call<SmResponse>(target, r =>
                    {
                        if (!storage.Any(s => Same(s.Name, target.Target)))
                        {
                            return string.Format("Storage connection {0} does not exist", target.Target);
                        }
                        emsTarget = target.Target;
                        return null;
                    }, true);
                case "ems/getdatacollectionemsstatus":
                    return Call<SmGetDataCollectionEmsStatusResponse>(null, r => { r.Enabled = emsEnabled; return null; }, true);
                case "ems/enabledatacollectionems": return Call<SmResponse>(null, r => { emsEnabled = true; return null; }, true);
                case "ems/disabledatacollectionems": return Call<SmResponse>(null, r => { emsEnabled = false; return null; }, true);
                case "ems/getdatacollectionemsschedule":
                    return Call<SmGetDataCollectionEmsScheduleResponse>(null, r =>
                    {
                        r.Schedule = emsSchedule == null ? null : emsSchedule.Schedule;
                        return emsSchedule == null ? "No data collection EMS schedule is set" : null;
                    }, true);
                case "ems/setdatacollectionemsschedule":
                    var schedule = Body<SmSetDataCollectionEmsScheduleRequest>();
                    return Call<SmResponse>(schedule, r =>
                    {
                        if (!runAs.Any(a => Same(a.RunAsName, schedule.RunAs)))
                        {
                            return string.Format("RunAs account {0} does not exist", schedule.RunAs);
                        }
                        emsSchedule = schedule;
                        return null;
                    }, true);
                case "ems/senddatacollectionems": return SendDataCollectionEms();
            }
            return null;
        }

        #region logs

        private List<SmHost> HostsNow()
        {
            lock (sync) return hosts.ToList();
        }

        private static Tuple<string, byte[]> ServerLogEntry()
        {
            return Tuple.Create(Path.GetFileName(ServerLog.FileName), ServerLog.Read());
        }

        private static byte[] Zip(IEnumerable<Tuple<string, byte[]>> entries)
        {
            var stream = new MemoryStream();
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (Tuple<string, byte[]> entry in entries)
                {
                    using (Stream target = archive.CreateEntry(entry.Item1).Open())
                    {
                        target.Write(entry.Item2, 0, entry.Item2.Length);
                    }
                }
            }
            return stream.ToArray();
        }

        private static string HostUrl(SmHost host, string path)
        {
            return string.Format("{0}://{1}:{2}/{3}", ConfigurationManager.AppSettings["smcoreprotocol"] ?? "http",
                host.HostName, string.IsNullOrEmpty(host.Port) ? "8145" : host.Port, path);
        }

        /// <summary>
        /// Posts request as JSON to url (a Web API action of a host's SMCore service) and returns the reply's
        /// bytes; an error reply throws with its text.
        /// </summary>
        private static byte[] Post(string url, object request)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers[HttpRequestHeader.Accept] = "application/json";
                try
                {
                    return client.UploadData(url, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request)));
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    throw new Exception(string.Format("{0}: {1}", url, new StreamReader(ex.Response.GetResponseStream()).ReadToEnd()));
                }
            }
        }

        private static TRes Post<TRes>(string url, object request)
        {
            return JsonConvert.DeserializeObject<TRes>(Encoding.UTF8.GetString(Post(url, request)));
        }

        /// <summary>
        /// The answer of a call to url; one that can't be had fails the response.
        /// </summary>
        private static TRes Hand<TRes>(string url, Func<TRes> call) where TRes : SmResponse, new()
        {
            try
            {
                return call() ?? new TRes { Result = new SMResult("No answer from " + url) };
            }
            catch (Exception ex)
            {
                return new TRes { Result = new SMResult(string.Format("Unable to reach {0}: {1}", url, ex.Message)) };
            }
        }

        /// <summary>
        /// All logs of a plug-in on its host, as the host's SMCore service zips them.
        /// </summary>
        private static Tuple<string, byte[]> PluginLogs(SmHost host, SmPluginInfo plugin)
        {
            var request = new SmGetLogsRequest { IsAllLogsRequest = true };
            request.HostEx.HostPluginInfos.Add(plugin);
            return Tuple.Create(string.Format("pluginLogs_{0}_{1}.zip", host.HostName, plugin.PluginCode),
                Post(HostUrl(host, "services/logs/GetPluginLogs"), request));
        }

        private Tuple<string, byte[]> PluginLogs(SmGetPluginLogsRequest request)
        {
            SmPluginInfo asked = request.HostEx.HostPluginInfos[0];
            foreach (SmHost host in HostsNow())
            {
                SmPluginInfo plugin = host.HostPluginInfos.Find(p => string.IsNullOrEmpty(asked.PluginInfoId)
                    ? Same(host.HostName, asked.HostName) && p.PluginCode == asked.PluginCode : p.PluginInfoId == asked.PluginInfoId);
                if (plugin != null)
                {
                    return PluginLogs(host, plugin);
                }
            }
            throw new ArgumentException(string.IsNullOrEmpty(asked.PluginInfoId)
                ? string.Format("Plug-in {0} is not registered on host {1}", asked.PluginCode, asked.HostName)
                : string.Format("Plug-in {0} is not registered", asked.PluginInfoId));
        }

        /// <summary>
        /// A job's logs from each host of its dataset, as the host's SMCore service zips them for the plug-in
        /// of its policy: one zip holding one per host.
        /// </summary>
        private byte[] JobLogs(SmGetJobLogsRequest request)
        {
            long id = request.Job.Id;
            var sources = new List<Tuple<SmHost, SmPluginInfo>>();
            lock (sync)
            {
                JobRecord record = jobs.Find(j => j.Job.Id == id);
                if (record == null)
                {
                    throw new ArgumentException(string.Format("Job {0} does not exist", id));
                }
                SmProtectionGroup group = groups.Find(g => Same(g.Name, record.Dataset));
                SmPolicy policy = policies.Find(p => Same(p.Name, record.Policy));
                foreach (SmHost host in HostsOf(group))
                {
                    SmPluginInfo plugin = host.HostPluginInfos.Find(p => policy == null || p.PluginCode == policy.PluginPolicyType);
                    if (plugin == null)
                    {
                        throw new ArgumentException(string.Format("Host {0} has no plug-in for job {1}", host.HostName, id));
                    }
                    SmPluginInfo sent = Copy(plugin);
                    sent.HostName = string.IsNullOrEmpty(sent.HostName) ? host.HostName : sent.HostName;
                    sources.Add(Tuple.Create(host, sent));
                }
            }
            return Zip(sources.Select(s =>
            {
                var hostRequest = new SmGetLogsRequest { IsAllLogsRequest = false, Job = new SmJob { Id = id } };
                hostRequest.HostEx.HostPluginInfos.Add(s.Item2);
                return Tuple.Create(string.Format("jobLogs_{0}_{1}_{2}.zip", id, s.Item1.HostName, s.Item2.PluginCode),
                    Post(HostUrl(s.Item1, "services/logs/GetJobLogs"), hostRequest));
            }).ToList());
        }

        private static bool SameTarget(LogSettings a, LogSettings b)
        {
            return a.LogSettingsType == b.LogSettingsType && (a.LogSettingsType == LogSettingsType.SERVER || Same(a.HostName, b.HostName))
                && (a.LogSettingsType != LogSettingsType.PLUGIN || a.PluginCode == b.PluginCode);
        }

        private SmGetLogSettingsResponse GetLogSettings(SmGetLogSettingsRequest request)
        {
            return Call<SmGetLogSettingsResponse>(request, r =>
            {
                r.LogSettingsList = logSettings.Where(s => SameTarget(s, request.LogSettings)).ToList();
                return null;
            }, true);
        }

        /// <summary>
        /// The server's own settings are kept; an agent's go to the SMCore service on its host, a plug-in's to the
        /// plug-in, and are kept once it has applied them.
        /// </summary>
        private SmSetLogSettingsResponse SetLogSettings(SmSetLogSettingsRequest request)
        {
            LogSettings given = request.LogSettings;
            string url = null;
            Func<SmSetLogSettingsResponse> hand = null;
            var response = Call<SmSetLogSettingsResponse>(request, r =>
            {
                if (given.LogSettingsType == LogSettingsType.SERVER)
                {
                    return null;
                }
                SmHost host = hosts.Find(h => Same(h.HostName, given.HostName));
                SmPluginInfo plugin = host == null ? null : host.HostPluginInfos.Find(p => p.PluginCode == given.PluginCode);
                if (host == null)
                {
                    return string.Format("Host {0} is not registered", given.HostName);
                }
                if (given.LogSettingsType == LogSettingsType.PLUGIN && plugin == null)
                {
                    return string.Format("Plug-in {0} is not registered on host {1}", given.PluginCode, given.HostName);
                }
                var handed = new SmSetLogSettingsRequest { LogSettings = given };
                if (given.LogSettingsType == LogSettingsType.AGENT)
                {
                    url = HostUrl(host, "services/logs/SetLogSettings");
                    hand = () => Post<SmSetLogSettingsResponse>(url, handed);
                }
                else
                {
                    url = plugin.EndpointURI.TrimEnd('/') + "/SetLogSettings";
                    hand = () => RestAdapter.Invoke<SmSetLogSettingsRequest, SmSetLogSettingsResponse>(handed, "POST", url, true);
                }
                return null;
            }, true);
            if (!response.Result.Failed() && hand != null)
            {
                response = Hand(url, hand);
            }
            if (response.Result.Failed())
            {
                return response;
            }
            return Call<SmSetLogSettingsResponse>(request, r =>
            {
                logSettings.RemoveAll(s => SameTarget(s, given));
                logSettings.Add(given);
                r.LogSettings = given;
                return null;
            }, true);
        }

        #endregion

        #region data collection EMS

        /// <summary>
        /// Each registered host's SMCore service collects its plug-ins' data collection and sends it, as EMS
        /// messages, to the target storage system. A plug-in that hands in none is skipped (the server log tells).
        /// </summary>
        private SmResponse SendDataCollectionEms()
        {
            string target = null;
            var response = Call<SmResponse>(null, r =>
                !emsEnabled ? "Data collection EMS is disabled" : (target = emsTarget) == null ? "No data collection EMS target is set" : null, true);
            foreach (SmHost host in response.Result.Failed() ? new List<SmHost>() : HostsNow())
            {
                var messages = new List<SendEmsAutoSupportRequest>();
                foreach (SmPluginInfo plugin in host.HostPluginInfos)
                {
                    var request = new SmGetDataCollectionRequest { PluginCode = plugin.PluginCode };
                    request.HostEx.HostName = host.HostName;
                    request.HostEx.HostPluginInfos.Add(plugin);
                    string url = HostUrl(host, "services/ems/GetDataCollection");
                    var collected = Hand(url, () => Post<SmGetDataCollectionResponse>(url, request));
                    if (collected.Result.Failed() || collected.DataCollectionMessages == null)
                    {
                        ServerLog.Write("No data collection from plug-in {0} on {1}: {2}", plugin.PluginCode, host.HostName, collected.Result._message);
                        continue;
                    }
                    messages.AddRange(collected.DataCollectionMessages.Select(m => new SendEmsAutoSupportRequest
                    {
                        StorageSystem = target,
                        ComputerName = host.HostName,
                        EventSource = plugin.PluginName,
                        ApplicationVersion = plugin.PluginVersion,
                        Category = collected.MessageHeader,
                        EventDescription = m
                    }));
                }
                if (messages.Count > 0)
                {
                    string url = HostUrl(host, "services/ems/SendDataCollectionEMS");
                    response = Hand(url, () => Post<SmResponse>(url, messages));
                    ServerLog.Write("{0} data collection EMS messages to {1} through {2}: {3}", messages.Count, target, host.HostName,
                        response.Result.Failed() ? response.Result._message : "sent");
                }
                if (response.Result.Failed())
                {
                    break;
                }
            }
            return response;
        }

        #endregion

        #region repository

        /// <summary>
        /// The repository: the lists the server keeps, but its sessions and the repository's own backups.
        /// </summary>
        private IEnumerable<FieldInfo> RepositoryFields()
        {
            return typeof(SmServer).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => typeof(ICollection).IsAssignableFrom(f.FieldType) && f.Name != "sessions" && f.Name != "repositoryBackups");
        }

        /// <summary>
        /// Keeps the protection given and backs up the repository at once (nothing here runs by time): the backup
        /// is named after the repository dataset and the host, and those of the host beyond the retention count go.
        /// </summary>
        public SMResult ProtectSmRepository(SmProtectRepositoryRequest request)
        {
            return Call<SmResponse>(request, r =>
            {
                repositoryBackups.Add(new RepositoryBackup
                {
                    Name = string.Format("{0}_{1}_{2}", ApplicationTypeConstants.REPOSITORY_DATASET_NAME, request.HostName,
                        DateTime.Now.ToString(ApplicationTypeConstants.SQL_LOGBKUP_TIME_FORMAT)),
                    Protection = request,
                    Image = JsonConvert.SerializeObject(RepositoryFields().ToDictionary(f => f.Name, f => f.GetValue(this)), ImageSettings)
                });
                var ofHost = repositoryBackups.Where(b => Same(b.Protection.HostName, request.HostName)).ToList();
                ofHost.Take(Math.Max(0, ofHost.Count - (request.RetentionCount ?? ofHost.Count))).ToList().ForEach(b => repositoryBackups.Remove(b));
                return null;
            }).Result;
        }

        /// <summary>
        /// Puts the lists back as the backup holds them, for the repository's account that protected it.
        /// </summary>
        public SMResult RestoreSmRepositoryBackup(SmRecoveryRepositoryRequest request)
        {
            return Call<SmResponse>(request, r =>
            {
                string host = request.HostEx.HostName;
                RepositoryBackup backup = repositoryBackups.Find(b => Same(b.Name, request.BackupName) && Same(b.Protection.HostName, host));
                if (backup == null)
                {
                    return string.Format("Repository backup {0} does not exist on host {1}", request.BackupName, host);
                }
                SmAuth given = request.SnapCenterDb.Auth;
                SmAuth kept = backup.Protection.SnapCenterDb.Auth;
                if (!Same(given.UserName, kept.UserName) || given.AuthMode != kept.AuthMode
                    || SmEncryption.Decrypt(given.UserName.ToLower(), given.Passpharse) != SmEncryption.Decrypt(kept.UserName.ToLower(), kept.Passpharse))
                {
                    return string.Format("Login failed for {0} on the repository of {1}", given.UserName, backup.Protection.HostName);
                }
                var image = JsonConvert.DeserializeObject<Dictionary<string, object>>(backup.Image, ImageSettings);
                foreach (FieldInfo field in RepositoryFields())
                {
                    if (field.GetValue(this) is IDictionary map)
                    {
                        map.Clear();
                        foreach (DictionaryEntry entry in (IDictionary)image[field.Name]) map.Add(entry.Key, entry.Value);
                    }
                    else
                    {
                        var list = (IList)field.GetValue(this);
                        list.Clear();
                        foreach (object item in (IList)image[field.Name]) list.Add(item);
                    }
                }
                return null;
            }, true).Result;
        }

        public SmRepositoryBackupResponse GetSmRepositoryBackups(SmRepositoryBackupRequest request)
        {
            string host = request.HostEx.HostName;
            return Call<SmRepositoryBackupResponse>(request, r =>
            {
                r.RepositoryBackupList = repositoryBackups.Where(b => string.IsNullOrEmpty(host) || Same(b.Protection.HostName, host)).Select(b => b.Name).ToList();
                return r.RepositoryBackupList.Count == 0 ? "No snapshots available." : null;
            }, true);
        }

        #endregion
    }

    /// <summary>
    /// RepositoryManagement as 008's RepositoryProxy calls it: REST like the .svc services (JSON or XML in, XML out),
    /// served by the WCF host at {base}/services/RepositoryManagement.
    /// </summary>
    [ServiceContract]
    public interface IRepositoryManagement
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "ProtectSmRepository", Method = "POST")]
        SMResult ProtectSmRepository(SmProtectRepositoryRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "RestoreSmRepositoryBackup", Method = "POST")]
        SMResult RestoreSmRepositoryBackup(SmRecoveryRepositoryRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetSmRepositoryBackups", Method = "POST")]
        SmRepositoryBackupResponse GetSmRepositoryBackups(SmRepositoryBackupRequest request);
    }

    /// <summary>
    /// Serves the Logs and Ems controllers beside the REST services on the same port: an HttpListener on their
    /// narrower prefixes, each request on a pool thread.
    /// </summary>
    public sealed class WebApi : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly SmServer server;

        public WebApi(SmServer server, Uri root)
        {
            this.server = server;
            // The host as the WCF host's listener names it, so that both share its socket.
            string any = string.Format("{0}://*:{1}{2}", root.Scheme, root.Port, root.AbsolutePath);
            listener.Prefixes.Add(any + "services/logs/");
            listener.Prefixes.Add(any + "services/ems/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    ThreadPool.QueueUserWorkItem(state => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string[] route = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Reverse().Take(2).Reverse().ToArray();
            ServerLog.Write("{0} {1}", request.HttpMethod, request.Url.AbsolutePath);
            int status = 200;
            string type;
            byte[] reply;
            try
            {
                object answer = server.Answer(route[0], route[1], new StreamReader(request.InputStream).ReadToEnd());
                if (answer == null)
                {
                    status = 404;
                    type = "text/plain";
                    reply = Encoding.UTF8.GetBytes("No action " + request.Url.AbsolutePath);
                }
                else if (answer is byte[])
                {
                    type = "application/zip";
                    reply = (byte[])answer;
                }
                else
                {
                    type = "application/json; charset=utf-8";
                    reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                }
            }
            catch (Exception ex)
            {
                status = 500;
                type = "text/plain";
                reply = Encoding.UTF8.GetBytes(ex.Message);
                ServerLog.Write("{0}: {1}", request.Url.AbsolutePath, ex.Message);
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                ServerLog.Write("{0}: no reply: {1}", request.Url.AbsolutePath, ex.Message);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// The server's own log, SmServer.log beside the program: a line for each request it serves.
    /// </summary>
    public static class ServerLog
    {
        private static readonly object Sync = new object();
        public static readonly string FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmServer.log");

        public static void Write(string format, params object[] args)
        {
            lock (Sync)
            {
                File.AppendAllText(FileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + string.Format(format, args) + Environment.NewLine);
            }
        }

        public static byte[] Read()
        {
            lock (Sync)
            {
                return File.Exists(FileName) ? File.ReadAllBytes(FileName) : new byte[0];
            }
        }
    }
}

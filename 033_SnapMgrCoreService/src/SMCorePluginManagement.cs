/*
 * Resolves plugin names to endpoint addresses for the core service. A lazily created singleton
 * loads a plugin metadata file from the application base directory into a static repository. Names
 * in a fixed set are resolved by calling a plugin service with a host name, and all other names
 * are matched against that repository. A separate helper tells whether a host name resolves to
 * this machine.
 */
using SnapMgrContracts;
using SnapMgrHelper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;

namespace SnapMgrCoreService
{
    public sealed class SMCorePluginManagement
    {
        /// <summary>
        /// Static, but assigned only by the private constructor; it stays null if the metadata file
        /// is missing or fails to deserialize, and lookups then find nothing.
        /// </summary>
        private static SMCorePlugin SMCorePluginRepositry;
        /// <summary>
        /// Lazy's default thread-safe mode runs the constructor once, so the metadata file is read
        /// a single time per process.
        /// </summary>
        static Lazy<SMCorePluginManagement> _sInstance = new Lazy<SMCorePluginManagement>(() => { return new SMCorePluginManagement(); });
        /// <summary>
        /// Names in this set are resolved through the plugin service with a host name instead of
        /// from the metadata file.
        /// </summary>
        static readonly IEnumerable<string> _sPluginsOnLocalHost = new string[] {
			SmPluginName.Oracle,
			SmPluginName.Unix
		};

		private SMCorePluginManagement()
        {
			string metaFileName = string.Empty;
			try
            {
                metaFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PluginConstants.PluginMetadataFile);
                if (File.Exists(metaFileName))
                {
                    SMCorePluginRepositry = SmSerializer.DeSerialize<SMCorePlugin>(metaFileName);
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, $"SMCorePluginManagement could not retirive the plugin data from metadata file {metaFileName}, Exception:{ex.Message}");
            }
        }

		public static SMCorePluginManagement Instance
		{
			get
			{
				return _sInstance.Value;
			}
		}

		/// <summary>
		/// Returns true if any address of host is a loopback address or equals an address of this
		/// machine, for example "localhost" resolving to 127.0.0.1.
		/// </summary>
		public static bool IsLocalIpAddress(string host)
		{
			try
			{
				IPAddress[] hostIPs = Dns.GetHostAddresses(host);
				IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());

				foreach (IPAddress hostIP in hostIPs)
				{
					if (IPAddress.IsLoopback(hostIP)) return true;
					foreach (IPAddress localIP in localIPs)
					{
						if (hostIP.Equals(localIP)) return true;
					}
				}
			}
			catch
			{ }

			return false;
		}

		public List<PluginEndPointInfo> GetPluginEndPointInfo(string hostName, List<string> pluginNames)
        {
            var pluginEndpointInfo = new List<PluginEndPointInfo>();

			// Null or empty input returns an empty list without logging, unlike the
			// single-argument overload.
			if (pluginNames == null || pluginNames.Count == 0)
			{
				return pluginEndpointInfo;
			}

			try
            {
                var getPluginRequest = new SMCoreContracts.SmGetPluginInfoRequest();
                List<string> remotePlugins = new List<string>();
                foreach (string plugin in pluginNames)
                {
					if (_sPluginsOnLocalHost.Contains(plugin))
					{
						if (String.IsNullOrEmpty(hostName))
						{
							// An empty host name for a name in the set throws inside the loop; the
							// catch logs it, and the method returns an empty list because nothing
							// has been added yet.
							throw new ArgumentException();
						}

						getPluginRequest.Plugins.Add(new SMCoreContracts.SmPluginInfo()
						{
							HostName = hostName,
							PluginName = plugin
						});
					}
					else
					{
						remotePlugins.Add(plugin);
					}
				}
                
                if(remotePlugins.Count > 0)
                {
                    // Entries from the metadata file come first in the result, followed by the
                    // entries returned by the service.
                    pluginEndpointInfo.AddRange(GetPluginEndPointInfo(remotePlugins));
                }

                if (getPluginRequest.Plugins.Count > 0)
                {
                    string URL = $"{ConfigurationManager.AppSettings["SMSServerURL"]}";
                    var configuretdURL = RestAdapter.ConfigureURL(URL, "PluginService.svc", "GetPluginInfo", "localhost");

                    LogUtility.WriteLog("Invoking Service URL - " + configuretdURL);
                    var getPluginResponse = RestAdapter.Invoke<SMCoreContracts.SmGetPluginInfoRequest, SMCoreContracts.SmGetPluginInfoResponse>(getPluginRequest, "POST", configuretdURL, false, false);
                    LogUtility.WriteLog("Invoking Service successfully : " + configuretdURL);

					// If the service call throws, the catch keeps the metadata entries that were
					// already added and drops the service entries.
					foreach (var info in getPluginResponse.Plugins)
                    {
                        pluginEndpointInfo.Add(new PluginEndPointInfo()
                        {
                            PluginName = info.PluginName,
                            EndPointURI = info.EndpointURI
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.WriteLog(eLogLevel.Error, $"SMCorePluginManagement could not retirive the plugin data, Exception:{ex.Message}");
            }
            return pluginEndpointInfo;
        }

        /// <summary>
        /// Returns Endpoint Information about the plugins specified 
        /// </summary> 
        ///  <param name="pluginNames">List of Plugin names </param>      
        /// <returns>List<PluginEndPointInfo></returns> 
        public List<PluginEndPointInfo> GetPluginEndPointInfo(List<string> pluginNames)
        {
            // Stays null unless the repository is loaded, so callers can get null rather than an
            // empty list.
            List<PluginEndPointInfo> pluginEndpointInfo = null;
            try
            {
                if (pluginNames == null || pluginNames.Count == 0)
                {
                    string msg = "GetPluginEndPointInfo failed. Plugin names passed is null or empty";
                    LogUtility.WriteLog(eLogLevel.Error, msg);
                    throw new Exception(msg);
                }
                if (SMCorePluginRepositry != null)
                {
                    // The result follows the repository's order rather than the order of
                    // pluginNames, and duplicate names do not duplicate entries.
                    var list = (from c in SMCorePluginRepositry.PluginEndPointInfo
                                where pluginNames.Contains(c.PluginName)
                                select c);
                    pluginEndpointInfo = list.ToList();
                }
                else
                {
                    LogUtility.WriteLog(eLogLevel.Info, " SMCorePluginRepositry is empty");
                }
            }
            catch (Exception ex)
            {
                // The value is still null at this point, so null is returned whenever
                // ProcessSmError returns normally.
                SmExceptionHandler.ProcessSmError("An error occureed while finding the plugin information", ex);
            }
            return pluginEndpointInfo;
        }
    }
}

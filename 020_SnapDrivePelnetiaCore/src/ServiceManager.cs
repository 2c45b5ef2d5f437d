/*
 * Applies a configuration request to this node's registry. When the request is flagged as a
 * cluster request, it first forwards the same request to every other cluster node through a remote
 * proxy. ConfigureService checks the input, calls the peer nodes in parallel and waits for them,
 * then walks the key/value pairs and writes each recognised key under the product registry key.
 * Remote and per-key failures are only logged. The error code becomes -1 only for invalid input or
 * for an exception that escapes the outer try.
 */
namespace SnapDrive.Pelnetia.Core
{
    using SMCoreContracts;
    using SnapDrive.Pelnetia.Common.Infrastructure;
    using SnapDrive.Pelnetia.Common.Logging;
    using SnapDrive.HostUtilities.ClusApi;
    using System;
    using System.Threading.Tasks;
    using System.ServiceModel;
    using SnapDrive.Proxy;

    /// <summary>
    /// The constants name the registry path, and the value names under it, that ConfigureService
    /// writes for each recognised request key.
    /// </summary>
    public class ServiceManager
    {
        /// <summary>
        /// Product Key for SnapDrive for Windows
        /// </summary>
        public const string SD_PRODUCT_KEY = @"SOFTWARE\GaldaLor\SCW";

        /// <summary>
        /// SMBase URL Key
        /// </summary>
        public const string SMS_TARGET_BASE_URL_KEY = "SMS Target Url";

        /// <summary>
        /// SMCORE port key
        /// </summary>
        public const string SMCORE_PORT_KEY = "SMCore Port";

        /// <summary>
        /// SMCORE protocol key
        /// </summary>
        public const string SMCORE_PROTOCOL_KEY = "SMCore Protocol";

        /// <summary>
        /// Configure the service
        /// </summary>
        /// <param name="request">Request object</param>
        /// <returns>Response</returns>
        public static SmConfigureServiceResponse ConfigureService(SmConfigureServiceRequest request)
        {
            SmConfigureServiceResponse smConfigureServiceResponse = new SmConfigureServiceResponse();

            try
            {
                PelnetiaLogger.LogBeginFunction();
                smConfigureServiceResponse.Result._errorCode = 0;

                // A null request, missing properties or an empty Data list returns -1 before any
                // cluster call or registry write, so an empty request never reaches peer nodes.
                if (null == request || null == request.Properties || null == request.Properties.Data || request.Properties.Data.Count <= 0)
                {
                    PelnetiaLogger.LogError("Invalid input specified.");
                    smConfigureServiceResponse.Result._errorCode = -1;
                    smConfigureServiceResponse.Result._message = "Invalid input specified.";
                    return smConfigureServiceResponse;
                }

                // Peer nodes are configured before the local writes. Any failure opening the
                // cluster or reaching nodes is caught and logged below and leaves the response
                // unchanged.
                if (request.ClusterContext)
                {
                    try
                    {
                        var clusterObj = Cluster.Open();
                        // When Cluster.Open returns null, the peer nodes are skipped and only the
                        // local node is configured.
                        if (clusterObj != null)
                        {
                            //get all the cluster nodes
                            var nodesName = clusterObj.GetNodeNames();

                            //Parallel loop to handle all the nodes
                            var action = new Action<string>(
                                (string clusterNodeName) =>
                                {
                                    //Skip local node, it is handled by this request itself
                                    if (string.Compare(clusterNodeName, Environment.MachineName, true) == 0)
                                    {
                                        // The local machine is matched case-insensitively against
                                        // the node names and skipped, because the local registry
                                        // writes below already cover it.
                                        return;
                                    }

                                    //Otherwise, update the service config in remote nodes
                                    try
                                    {
                                        // Each remote node gets its own proxy, disposed by the
                                        // using block after its call. Exceptions are caught per
                                        // node, so one unreachable node does not stop the others.
                                        using (var proxy = SdProxyFactory.GetSDPlugInProxy(clusterNodeName, 808))
                                        {
                                            request.ClusterContext = false; //Do not let remote node to process this cluster node input, else there would be infinite cycle
                                            var remoteNodeResponse = proxy.Proxy.ConfigureService(request);

                                            //Check whether response is valid
                                            if (null == remoteNodeResponse || null == remoteNodeResponse.Result ||
                                                (0 != remoteNodeResponse.Result._errorCode))
                                            {
                                                PelnetiaLogger.LogError(string.Format("Failed to configure service on {0} node.", clusterNodeName));
                                            }
                                            else
                                            {
                                                PelnetiaLogger.LogTrace(string.Format("Completed a call to configure service on {0} node.", clusterNodeName));
                                            }
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        PelnetiaLogger.LogError(e1);
                                    }
                                });
                            // Parallel.ForEach returns only after every node's call has finished,
                            // so the local registry updates start after all peer calls end.
                            Parallel.ForEach(nodesName, action);
                        }
                    }
                    catch (Exception e)
                    {
                        PelnetiaLogger.LogError(e);
                    }
                }

                // Holds only the outcome of the latest write, for the log messages. It is never
                // copied into the response, so failed writes still return error code 0.
                bool isRegistrySetOK = false;

                foreach (SmKeyValue smKeyValue in request.Properties.Data)
                {
                    PelnetiaLogger.LogTrace(string.Format("processing key: {0}", smKeyValue.Key));
                    // Each key is handled on its own, so a failed write for one key does not stop
                    // later keys. A duplicated key is written again, and its later value is
                    // written last.
                    switch (smKeyValue.Key)
                    {
                        // vCenter credentials are accepted but skipped here, with no registry
                        // write.
                        case "VCENTER_USERNAME":
                            continue;
                        case "VCENTER_PASSPHRASE":
                            continue;
                        case "TARGET_URL":
                            // For example, a TARGET_URL pair is written under SD_PRODUCT_KEY as
                            // the value named "SMS Target Url" via
                            // RegistryManager.UpdateLocalRegistryValue.
                            isRegistrySetOK = RegistryManager.UpdateLocalRegistryValue(@SD_PRODUCT_KEY, SMS_TARGET_BASE_URL_KEY, smKeyValue.Value);
                            if (isRegistrySetOK)
                            {
                                PelnetiaLogger.LogTrace(string.Format("Registry key successfully set for {0}, Value: {1}", SMS_TARGET_BASE_URL_KEY, smKeyValue.Value));
                                break;
                            }

                            PelnetiaLogger.LogError(string.Format("Cannot set the registry key for {0}, Value: {1}", SMS_TARGET_BASE_URL_KEY, smKeyValue.Value));
                            break;
                        case "SMCORE_PORT":
                            isRegistrySetOK = RegistryManager.UpdateLocalRegistryValue(@SD_PRODUCT_KEY, SMCORE_PORT_KEY, smKeyValue.Value);
                            if (isRegistrySetOK)
                            {
                                PelnetiaLogger.LogTrace(string.Format("Registry key successfully set for {0}, Value: {1}", SMCORE_PORT_KEY, smKeyValue.Value));
                                break;
                            }

                            PelnetiaLogger.LogError(string.Format("Cannot set the registry key for {0}, Value: {1}", SMCORE_PORT_KEY, smKeyValue.Value));
                            break;
                        case "SMCORE_PROTOCOL":
                            isRegistrySetOK = RegistryManager.UpdateLocalRegistryValue(@SD_PRODUCT_KEY, SMCORE_PROTOCOL_KEY, smKeyValue.Value);
                            if (isRegistrySetOK)
                            {
                                PelnetiaLogger.LogTrace(string.Format("Registry key successfully set for {0}, Value: {1}", SMCORE_PROTOCOL_KEY, smKeyValue.Value));
                                break;
                            }

                            PelnetiaLogger.LogError(string.Format("Cannot set the registry key for {0}, Value: {1}", SMCORE_PROTOCOL_KEY, smKeyValue.Value));
                            break;
                        // Unknown keys are logged and skipped and do not make the request fail.
                        default:
                            PelnetiaLogger.LogError(string.Format("Invalid Key"));
                            continue;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception raised during validation or in the key loop sets -1 with the
                // exception's message. Keys written before the exception stay written, and peer
                // nodes already called keep their changes.
                PelnetiaLogger.LogError(e);
                smConfigureServiceResponse.Result._errorCode = -1;
                smConfigureServiceResponse.Result._message = e.Message;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return smConfigureServiceResponse;
        }
    }
}

/*
 * Lists a storage system's network interfaces by running the Get-NcNetInterface PowerShell command
 * over a pooled connection, then maps each returned object to an SDNetworkInterface with its
 * address and recognised protocols. PoolFactory chooses the pool from the request, and optional
 * interface names narrow the query. Exceptions raised inside the method are caught and become a
 * response whose Result holds an error code and message. The caller therefore inspects Result
 * rather than handling exceptions.
 */
using SMCoreContracts;
using SMCoreContracts.Network;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.PowerShell;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class NetworkInterfacesManagementServiceProvider : SDNetworkInterfacesManagement
    {
        public SDGetNetworkInterfacesResponse SDGetNetworkInterfaces(SDGetNetworkInterfacesRequest request)
        {
            SDGetNetworkInterfacesResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();

                // A null request is answered at once with INVALID_ARGUMENTS. The early return
                // still passes through the finally block, so the end of the function is logged.
                if (request == null)
                {
                    response = new SDGetNetworkInterfacesResponse();
                    response.Result.SDError = (int)SDMessageEnum.INVALID_ARGUMENTS;
                    response.Result.Message = SDResources.NETWORKI_THEGETNETW_256;
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }

                PelnetiaLogger.LogTrace(request.ToString());

                // PoolFactory picks the RBAC or standalone pool from this request. The using block
                // disposes the pooled connection even when the command or the mapping below
                // throws.
                using (var pooledConnection = PoolFactory.GetStorageConnectionPool(request).GetResource(request.StorageSystemId))
                {
                    if (pooledConnection == null)
                    {
                        // This exception is not a PelnetiaException, so the catch block reports it
                        // as INTERNAL_ERROR with the request text.
                        throw new NullReferenceException(string.Format(SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystemId.ToString()));
                    }

                    // sb only builds the text written to the trace log, while cmd is the command
                    // that actually runs. Any parameter added to one must also be added to the
                    // other, or the log will no longer match what ran.
                    StringBuilder sb = new StringBuilder();
                    StorageConnection connection = pooledConnection.Instance;

                    Command cmd = new Command("Get-NcNetInterface");
                    sb.Append("Get-NcNetInterface");

                    cmd.Parameters.Add("Controller", connection.StorageSystem);
                    sb.Append(" -Controller " + connection.StorageSystem);

                    // Several names are passed as an array of names, e.g.
                    // ["lif1","lif2"], and logged as "lif1,lif2"; with no names every interface is
                    // listed.
                    if (request.InterfaceNames != null && request.InterfaceNames.Count() != 0)
                    {
                        Func<string, string, string> f = (name, nameappend) => name + "," + nameappend;
                        string FilterNames = request.InterfaceNames.Aggregate(f);
                        cmd.Parameters.Add("Name", request.InterfaceNames.ToArray());
                        sb.Append(" -Name " + FilterNames);
                    }

                    PelnetiaLogger.LogTrace("Command : " + sb.ToString());
                    IEnumerable<PSObject> output = connection.PSInvoker.RunCommand(cmd, null);

                    if (output == null)
                    {
                        // A null output fails here. An empty sequence instead skips the loop and
                        // gives a response with an empty list.
                        throw new PelnetiaException(string.Format(SDResources.NETWORKI_FAILEDTOGE_257,
                            request.StorageSystemId.Name));
                    }

                    List<SDGetNetworkInterfacesResult> networkInterfaces = new List<SDGetNetworkInterfacesResult>();
                    foreach (PSObject result in output)
                    {
                        SDNetworkInterface networkInterface = new SDNetworkInterface();
                        // The as casts turn a property value that is not a string into null
                        // instead of throwing.
                        networkInterface.Vserver = result.Properties["Vserver"].Value as string;
                        networkInterface.InterfaceName = result.Properties["InterfaceName"].Value as string;
                        networkInterface.Address = result.Properties["Address"].Value as string;

                        // DataProtocols is used only when it comes back as a string array. Any
                        // other type, or no value, leaves Protocols at the SDNetworkInterface
                        // default.
                        string[] protocols = result.Properties["DataProtocols"].Value as string[];

                        if (protocols != null)
                        {
                            networkInterface.Protocols = new List<SDNetworkInterfaceProtocol>();

                            foreach (string protocol in protocols)
                            {
                                // Names are matched against the enum member names ignoring case,
                                // so "NFS" and "nfs" both map to Nfs. A name matching none of the
                                // three members is dropped, so Protocols can be an empty list.
                                if (string.Compare(protocol, SDNetworkInterfaceProtocol.Nfs.ToString(), true) == 0)
                                {
                                    networkInterface.Protocols.Add(SDNetworkInterfaceProtocol.Nfs);
                                }

                                else if (string.Compare(protocol, SDNetworkInterfaceProtocol.Cifs.ToString(), true) == 0)
                                {
                                    networkInterface.Protocols.Add(SDNetworkInterfaceProtocol.Cifs);
                                }

                                else if (string.Compare(protocol, SDNetworkInterfaceProtocol.fcp.ToString(), true) == 0)
                                {
                                    networkInterface.Protocols.Add(SDNetworkInterfaceProtocol.fcp);
                                }     
                            }
                        }

                        networkInterfaces.Add(new SDGetNetworkInterfacesResult(networkInterface));
                    }

                    // The list keeps the order in which the command returned the interfaces.
                    response = new SDGetNetworkInterfacesResponse(networkInterfaces);
                }

                PelnetiaLogger.LogTrace(response.ToString());
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError("caught an exception in SDGetNetworkInterfaces ", e);
                response = new SDGetNetworkInterfacesResponse();

                // An PelnetiaException already carries its code and message, so it becomes the result
                // as is; anything else is reported as INTERNAL_ERROR.
                if (e is PelnetiaException)
                {
                    response.Result = e as PelnetiaException;
                }
                else
                {
                    // The message embeds the request text, or a placeholder resource string when
                    // the request is null.
                    response.Result.SDError = (int)SDMessageEnum.INTERNAL_ERROR;
                    response.Result.Message = string.Format(SDResources.NETWORKI_FAILEDTOGE_258,
                        request != null ? request.ToString() 
                        : SDResources.CIFSSERV_NULL_234);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
    }
}

/*
 * Exposes CIFS operations on a storage system by turning service requests into ONTAP PowerShell
 * cmdlets: reading the CIFS server settings, listing shares for a storage footprint, adding and
 * removing a share, and listing the entries of a directory or snapshot directory. Each public
 * method follows the same order: validate the request, resolve the storage system identity, take a
 * StorageConnection handle from the pool inside a using block, build a Command with the Controller
 * parameter, and run it through the connection's PSInvoker. Most failures come back in the
 * response with an SDError code of -1 or 102, while GetCifsServer lets errors after validation
 * reach its caller. GetFileSystems hands the cmdlet output to GenerateFileSystemResponse to build
 * its entries.
 */
namespace SnapDrive.Pelnetia.Core.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Management.Automation;
    using System.Management.Automation.Runspaces;
    using SMCoreContracts;
    using SMCoreContracts.Cifs;
    using DataONTAP.C.Types.Cifs;
    using DataONTAP.C.Types.File;
    using PelnetiaLogger = SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger;
    using PelnetiaObjectHandle = SnapDrive.Pelnetia.Common.Infrastructure.PelnetiaObjectHandle<StorageConnection>;
    using SDResources = SnapDrive.Resources.SDResources;

    public partial class CIFSServerManagementServiceProvider : SDCIFSServerManagement
    {
        #region Public Methods
        /// <summary>
        /// Gets the information about CIFS server.
        /// </summary>
        /// <param name="request">The request for getting the CIFS server information. </param>
        /// <returns>The response containing the CIFS server information.</returns>
        public SDGetCifsServerResponse GetCifsServer(SDGetCifsServerRequest request)
        {
            // The begin marker is logged outside the try, but the matching LogEndFunction in
            // finally runs for every exit after this point, including the early invalid-request
            // return and any exception.
            PelnetiaLogger.LogBeginFunction();
            SDGetCifsServerResponse response = null;
            try
            {
                // Null is checked before IsValid so the call never dereferences a null request;
                // both cases return a response with SDError -1 instead of throwing.
                if (request == null || !request.IsValid())
                {
                    response = new SDGetCifsServerResponse();
                    response.Result.SDError = -1;
                    response.Result.Message = SDResources.CIFSSERV_ERRORTHEGE_218;                    
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }                

                // Unlike the other methods, the pool is keyed directly by the request's
                // StorageSystemId without a StorageSystemManager lookup.
                PelnetiaObjectHandle obj = PoolFactory.GetStorageConnectionPool(request).GetResource(request.StorageSystemId);
                // A using statement accepts a null handle and simply skips disposal, which is why
                // the null check can sit inside the block; a non-null handle is disposed however
                // the method leaves.
                using (obj)
                {
                    /* Ensuring that there is a valid PoP */
                    if (obj == null)
                    {
                        /* Raising the exception as there is no way to proceed further */
                        throw new NullReferenceException(string.Format(CultureInfo.CurrentCulture, SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystemId.ToString()));
                    }

                    /* Get an object from the pool */
                    StorageConnection storageConnection = obj.Instance;

                    // Get-NcCifsServer is read as untyped PSObjects, so the fields below are
                    // looked up by property name rather than through a typed result.
                    Command psCommand = new Command("Get-NcCifsServer");
                    psCommand.Parameters.Add("Controller", storageConnection.StorageSystem);
                    IEnumerable<PSObject> ret = storageConnection.PSInvoker.RunCommand(psCommand);

                    /* If there are no results found, or more than one result is found throw an exception */
                    if (ret == null || ret.Count() != 1)
                    {
                        /* Raising the error as the CIFS Server information was not returned as expected */
                        throw new PelnetiaException(string.Format(CultureInfo.CurrentCulture, SDResources.CIFSSERV_FAILEDTOGE_220, request.StorageSystemId.Name));
                    }

                    // The count check above guarantees exactly one item, so this loop runs once
                    // and the break only makes that explicit; the response is created here, so it
                    // is never null on the success path.
                    foreach (var item in ret)
                    {
                        response = new SDGetCifsServerResponse();

                        // Each value is cast with as string, which yields null instead of throwing
                        // when the property value is not a string.
                        string name = item.Properties["CifsServer"].Value as string;
                        string domain = item.Properties["Domain"].Value as string;
                        string domainWorkgroup = item.Properties["DomainWorkGroup"].Value as string;
                        string authStyle = item.Properties["AuthStyle"].Value as string;
                        string defaultSite = item.Properties["DefaultSite"].Value as string;
                        string ou = item.Properties["OrganizationalUnit"].Value as string;
                        // When a domain is present the server name is made fully qualified, e.g.
                        // server CIFS1 with domain corp.local gives the id CIFS1.corp.local; with
                        // a null or empty domain the bare server name is used.
                        if (!string.IsNullOrEmpty(domain))
                        {
                            name = name + "." + domain;
                        }

                        response.CifsServer = new SDCifsServer(new SDCifsServerId(name));
                        response.CifsServer.AuthStyle = authStyle;
                        response.CifsServer.DefaultSite = defaultSite;
                        response.CifsServer.Domain = domain;
                        response.CifsServer.DomainWorkGroup = domainWorkgroup;
                        response.CifsServer.OrganizationalUnit = ou;
                        break;
                    }
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
        /// <summary>
        /// Gets the GetCIFSShareFootPrint 
        /// </summary>
        /// <param name="request">SD storage request object</param>
        /// <returns>SD storage response object</returns>
         public GetCIFSShareStorageFootPrintResponse GetCIFSShareFootPrint(GetCIFSShareStorageFootPrintRequest request)
         {
             // The outer try exists so LogEndFunction always runs; the inner try turns exceptions
             // raised after validation into a failure result, so those failures come back in the
             // response rather than as exceptions.
             try
             {
                 PelnetiaLogger.LogBeginFunction();
                 GetCIFSShareStorageFootPrintResponse response = new GetCIFSShareStorageFootPrintResponse();
                 // SDError starts at 0 for success; the validation returns and the catch block set
                 // it to -1.
                 response.Result.SDError = 0;

                 try
                 {
                     if (request == null || !request.IsValid())
                     {
                         response.Result.SDError = -1;
                         response.Result.Message = SDResources.CIFSSERV_ERRORTHEGE_226;
                         
                         PelnetiaLogger.LogCriticalError(response.Result.Message);
                         return response;
                     }

                     PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                     // The request's storage system value is resolved to an SDStorageSystemId
                     // first; a null or invalid id is reported as an error without touching the
                     // connection pool.
                     SDStorageSystemId sdStorageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystemId);

                     if (sdStorageSystemId == null || !sdStorageSystemId.IsValid)
                     {
                         response.Result.SDError = -1;
                         response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystemId);
                         
                         PelnetiaLogger.LogCriticalError(response.Result.Message);
                         return response;
                     }

                     PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", sdStorageSystemId.Identity));
                     PelnetiaLogger.LogTrace("Getting a connection from pool");

                     PelnetiaObjectHandle obj = PoolFactory.GetStorageConnectionPool(request).GetResource(sdStorageSystemId);
                     using (obj)
                     {
                         // Both a missing handle and a handle without an instance count as no
                         // connection; the exception is logged here and then caught by the catch
                         // below, which replaces the message with a generic footprint failure.
                         if (obj == null || obj.Instance == null)
                         {
                             PelnetiaException nie = new PelnetiaException(string.Format(SDResources.CIFSSERV_ERRORFAILE_228, request.StorageSystemId), SDResources.CIFSSERV_RESOLUTION_229);
                             PelnetiaLogger.LogCriticalError(nie.ToString());
                             throw nie;
                         }

                         string shares = string.Empty;

                         // Each share name is appended with a trailing comma, e.g. a and b give
                         // "a,b," before the trim below leaves "a,b"; a null or empty list leaves
                         // the string empty.
                         if (request.CIFSShares != null && request.CIFSShares.Count > 0)
                         {
                             // join the list of shares
                             foreach (string share in request.CIFSShares)
                             {
                                 shares += share + ",";
                             }
                         }

                         // trim out the trailing ','
                         shares = shares.TrimEnd(',');

                         PelnetiaLogger.LogTrace(string.Format("shares: {0}", shares));

                         StorageConnection storageConnection = obj.Instance;
 
                         Command psCommand = new Command("Get-NcCifsShare");
                         psCommand.Parameters.Add("Controller", storageConnection.StorageSystem);

                         // Name is added only when shares were given, so an empty list runs the
                         // cmdlet with no name filter.
                         if (!string.IsNullOrEmpty(shares))
                         {
                             psCommand.Parameters.Add("Name", shares);
                         }                    

                         // The typed RunCommand overload returns CifsShare objects, which the
                         // extension method turns into the footprint result together with the
                         // original request.
                         IEnumerable<CifsShare> ret = storageConnection.PSInvoker.RunCommand<CifsShare>(psCommand);

                         GetCIFSShareFootPrintExtensions.GenerateGetCIFStorageFootPrintResult(response, ret, request);
                     }
                 }
                 catch (Exception e)
                 {
                     // The original exception is kept as the inner exception of a new
                     // PelnetiaException, whose ToString output becomes the result message.
                     const int SdFailure = -1;
                     response.Result.SDError = SdFailure;

                     PelnetiaLogger.LogError("Error: Failed to determine CIFS Storage footprint information", e);
                     PelnetiaException nse = new PelnetiaException(SDResources.CIFSSERV_ERRORFAILE_230, e);
                     response.Result.Message = nse.ToString();
                 }
                 return response;
             }
             finally
             {
                 PelnetiaLogger.LogEndFunction();
             }
         }
        /// <summary>
        /// Creates a share through Add-NcCifsShare and returns the share the controller reports;
        /// failures, including invalid input, are caught at the end and reported with SDError 102
        /// and the exception as the result.
        /// </summary>
        public ProvisionCIFSShareResponse ProvisionCIFSShare(ProvisionCIFSShareRequest request)
        {
            ProvisionCIFSShareResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                // The response exists from here on, so both catch blocks below can fill in its
                // result.
                response = new ProvisionCIFSShareResponse();
                response.Result.SDError = 0;

                // Storage system, name and path are the only required fields; a missing one throws
                // a PelnetiaException that the outer catch converts into a 102 result.
                if (request == null || 
                    request.CIFSShareInfo == null ||
                    string.IsNullOrEmpty(request.CIFSShareInfo.StorageSystem) ||
                    string.IsNullOrEmpty(request.CIFSShareInfo.Name) ||
                    string.IsNullOrEmpty(request.CIFSShareInfo.Path))
                {
                    var nex = new PelnetiaException(SDResources.CIFSSERV_INVALIDINP_231, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(nex);
                    throw nex;
                }

                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId sdStorageSystemId = StorageSystemManager.GetStorageSystemId(request.CIFSShareInfo.StorageSystem);

                if (sdStorageSystemId == null || !sdStorageSystemId.IsValid)
                {
                    // Unlike the footprint method, an unresolved storage system here returns code
                    // 102 rather than -1.
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.CIFSShareInfo.StorageSystem);
                    
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", sdStorageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");

                PelnetiaObjectHandle obj = PoolFactory.GetStorageConnectionPool(request).GetResource(sdStorageSystemId);
                using (obj)
                {
                    if (obj == null)
                    {
                        var nex = new PelnetiaException(string.Format(CultureInfo.CurrentCulture, SDResources.CIFSSERV_FAILEDTOGE_219, request.CIFSShareInfo.StorageSystem));
                        PelnetiaLogger.LogError(nex);
                        throw nex;
                    }


                    StorageConnection storageConnection = obj.Instance;

                    Command psCommand = new Command("Add-NcCifsShare");
                    psCommand.Parameters.Add("Controller", storageConnection.StorageSystem);
                    psCommand.Parameters.Add("Name", request.CIFSShareInfo.Name);
                    psCommand.Parameters.Add("Path", request.CIFSShareInfo.Path);
                    PelnetiaLogger.LogTrace(string.Format("Name: {0}, Path: {1}", request.CIFSShareInfo.Name, request.CIFSShareInfo.Path));

                    // Optional settings are sent only when present: umasks and TTL when they have
                    // a value, property lists when non-empty and the comment when non-empty, so
                    // anything left out is simply not passed to the cmdlet.
                    if (request.CIFSShareInfo.FileUmask.HasValue)
                    {
                        psCommand.Parameters.Add("FileUmask", request.CIFSShareInfo.FileUmask);
                    }
                    if (request.CIFSShareInfo.DirUmask.HasValue)
                    {
                        psCommand.Parameters.Add("DirUmask", request.CIFSShareInfo.DirUmask);
                    }
                    if (request.CIFSShareInfo.ShareProperties != null && request.CIFSShareInfo.ShareProperties.Count > 0)
                    {
                        // The property lists are converted to arrays before being passed as
                        // parameter values.
                        psCommand.Parameters.Add("ShareProperties", request.CIFSShareInfo.ShareProperties.ToArray());
                    }
                    if (request.CIFSShareInfo.SymlinkProperties != null && request.CIFSShareInfo.SymlinkProperties.Count > 0)
                    {
                        psCommand.Parameters.Add("SymlinkProperties", request.CIFSShareInfo.SymlinkProperties.ToArray());
                    }
                    if (!string.IsNullOrEmpty(request.CIFSShareInfo.Comment))
                    {
                        psCommand.Parameters.Add("Comment", request.CIFSShareInfo.Comment);
                    }
                    if (request.CIFSShareInfo.AttributeCacheTtl.HasValue)
                    {
                        psCommand.Parameters.Add("AttributeCacheTtl", request.CIFSShareInfo.AttributeCacheTtl);
                    }



                    IEnumerable<CifsShare> ret = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        string[] eventParms = new string[]{request.CIFSShareInfo.StorageSystem, request.CIFSShareInfo.Name, request.CIFSShareInfo.Path};
                        // An information event carrying storage system, share name and path is
                        // written before the command runs, so the attempt is recorded even if the
                        // command then fails.
                        PelnetiaLogger.LogEvent(EventLogEntryType.Information, 28L, 138L, eventParms);
                        ret = storageConnection.PSInvoker.RunCommand<CifsShare>(psCommand);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Exactly one non-null share must come back; the error message includes
                        // the returned count, or a null marker when nothing was returned.
                        if (ret == null || ret.Count() != 1 || ret.ElementAt(0) == null)
                        {
                           throw new PelnetiaException(string.Format(CultureInfo.CurrentCulture, SDResources.CIFSSERV_INVALIDRES_233, ret != null ? ret.Count().ToString() : SDResources.CIFSSERV_NULL_234));
                        }
                    }
                    catch(Exception e)
                    {
                        // This catch also receives the result-check exception thrown just above,
                        // so both cmdlet errors and unexpected results pass through
                        // ProcessPstException with the creation-failed message before being
                        // rethrown to the outer handler.
                        PelnetiaException nse = PelnetiaException.ProcessPstException(e, SDResources.CIFSSERV_FAILEDTOCR_235);
                        PelnetiaLogger.LogError(nse);
                        throw nse;
                    }

                    PelnetiaLogger.LogTrace("Creation of CIFS share-successful");
                    // The single returned share is converted with GetSdCifsShare, so the response
                    // reflects what the controller reports rather than what the request asked for.
                    var cifsShare = ret.ElementAt(0);
                    response.Share = cifsShare.GetSdCifsShare();
                    return response;
                }
            }
            catch (PelnetiaException nfsex)
            {
                // A PelnetiaException becomes the result object itself, after which the error code
                // is forced to 102.
                response.Result = nfsex;
                response.Result.SDError = 102;
            }
            catch (Exception e)
            {
                // Any other exception is wrapped with the provision-failed message so callers
                // still receive a PelnetiaException result with code 102.
                var ex = new PelnetiaException(SDResources.CIFSSERV_FAILEDTOPR_236, e);
                response.Result = ex;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Deletes a share by name through Remove-NcCifsShare, following the same validation, pool
        /// and error-handling pattern as ProvisionCIFSShare.
        /// </summary>
        public RemoveCIFSShareResponse RemoveCIFSShare(RemoveCIFSShareRequest request)
        {
            RemoveCIFSShareResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new RemoveCIFSShareResponse();
                response.Result.SDError = 0;

                if (request == null ||
                    string.IsNullOrEmpty(request.StorageSystem) ||
                    string.IsNullOrEmpty(request.Name))
                {
                    var nex = new PelnetiaException(SDResources.CIFSSERVDEL_INVALIDINP, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(nex);
                    throw nex;
                }
                // The removal event is written once input is valid and before the storage system
                // is resolved, so it is logged even if the lookup below fails.
                PelnetiaLogger.LogEvent(EventLogEntryType.Information, 28L, 139L, request.StorageSystem);

                PelnetiaLogger.LogTrace(string.Format("Remove CIFS share on {0}", request.StorageSystem));
                PelnetiaLogger.LogTrace("Looking up StoragesystemId");
                SDStorageSystemId sdStorageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);
                if (sdStorageSystemId == null || !sdStorageSystemId.IsValid)
                {
                    response.Result.SDError = 102;
                    response.Result.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    
                    PelnetiaLogger.LogCriticalError(response.Result.Message);
                    return response;
                }
                PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", sdStorageSystemId.Identity));

                PelnetiaLogger.LogTrace("Getting a connection from pool");

                PelnetiaObjectHandle obj = PoolFactory.GetStorageConnectionPool(request).GetResource(sdStorageSystemId);
                using (obj)
                {
                    if (obj == null)
                    {
                        var nex = new PelnetiaException(string.Format(CultureInfo.CurrentCulture, SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));
                        PelnetiaLogger.LogError(nex);
                        throw nex;
                    }


                    StorageConnection storageConnection = obj.Instance;

                    Command psCommand = new Command("Remove-NcCifsShare");
                    psCommand.Parameters.Add("Controller", storageConnection.StorageSystem);
                    psCommand.Parameters.Add("Name", request.Name);
                    // Confirm is passed as false so the cmdlet runs without asking for
                    // confirmation.
                    psCommand.Parameters.Add("Confirm", false);

                    IEnumerable<CifsShare> ret = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        ret = storageConnection.PSInvoker.RunCommand<CifsShare>(psCommand);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // Only a null result counts as failure; an empty result is treated as a
                        // successful removal.
                        if (ret == null)
                        {
                           throw new PelnetiaException(string.Format(CultureInfo.CurrentCulture, SDResources.CIFSREM_INVALIDRES));
                        }
                    }
                    catch(Exception e)
                    {
                        PelnetiaException nse = PelnetiaException.ProcessPstException(e, SDResources.CIFSSERV_FAILEDTOREM);
                        PelnetiaLogger.LogError(nse);
                        throw nse;
                    }

                    PelnetiaLogger.LogTrace("Removal of CIFS share-successful");
                    // The returned share is built from the request's name and storage system, not
                    // from the cmdlet output, which is used only for the null check.
                    response.Share = new SDCIFSShare();
                    response.Share.ShareName = request.Name;
                    response.Share.ResourceName = request.StorageSystem;
                    return response;
                }
            }
            catch (PelnetiaException nfsex)
            {
                response.Result = nfsex;
                response.Result.SDError = 102;
            }
            catch (Exception e)
            {
                var ex = new PelnetiaException(SDResources.CIFSSERV_FAILEDTOREM, e);
                response.Result = ex;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }
        /// <summary>
        /// @inheritDoc.
        /// </summary>  
        public SDGetActiveStorageFileSystemsResponse GetFileSystems(SDGetActiveStorageFileSystemsRequest request)
        {
            // Lists a directory through Read-NcDirectory; the path to read is chosen from the
            // snapshot name, snapshot path, junction path and plain path given in the request.
            PelnetiaLogger.LogBeginFunction();
            SDGetActiveStorageFileSystemsResponse response = null;
            string path = string.Empty;
            string fileName = string.Empty;
            try
            {
                // A null request throws here, but the catch at the end turns it into a response
                // with error 102 like every other failure in this method.
                if (request == null)
                {
                    throw new ArgumentNullException(SDResources.SDSTORAG_SDGETFILESTORA);
                }

                // With a snapshot name the directory is read inside that snapshot: an explicit
                // SnapPath is used as is, otherwise a path is built under
                // /vol/<volume>/.snapshot/<snapshot>/. Without a snapshot name the request's Path
                // is read directly.
                if (!string.IsNullOrEmpty(request.SnapShotName))
                {
                    if (string.IsNullOrEmpty(request.SnapPath))
                    {                        
                        // When the junction path is missing but a volume name is known, it is
                        // fetched with a volume lookup, and the found value is written back into
                        // the request object passed in by the caller.
                        if (string.IsNullOrEmpty(request.JunctionPath) && !string.IsNullOrEmpty(request.VolumeName))
                        {
                            //Get the active volume of snapshot lun
                            GetVolumesRequest getVolreq = new GetVolumesRequest();
                            getVolreq.StorageSystemId = request.StorageSystem;
                            getVolreq.GetNestJunctionPath = false;
                            getVolreq.Volumes.Add(request.VolumeName);
                            GetVolumesResponse getVolresp = StorageServiceProviderFactory.VolumeManagementServiceProvider.GetVolumes(getVolreq);
                            // Only the first returned volume is used; if the lookup returns
                            // nothing, JunctionPath keeps its earlier value.
                            if (getVolresp != null && getVolresp.GetVolumesResult.Count() > 0)
                            {
                                request.JunctionPath = getVolresp.GetVolumesResult[0].Volume.JunctionPath;
                            }
                        }

                        // The text of Path past the length of JunctionPath is taken as the file
                        // part, e.g. Path /vol1/data with JunctionPath /vol1/, volume vol1 and
                        // snapshot snap1 gives /vol/vol1/.snapshot/snap1/data; if either is null
                        // or Path is not longer, fileName stays empty and the snapshot's root
                        // directory is read.
                        if (request.Path != null && request.JunctionPath != null && request.Path.Length > request.JunctionPath.Length)
                        {
                            fileName = request.Path.Substring(request.JunctionPath.Length);
                        }
                        
                        path = string.Format(CultureInfo.CurrentCulture, "/vol/{0}/.snapshot/{1}/{2}", request.VolumeName, request.SnapShotName, fileName);
                    }
                    else
                    {
                        path = request.SnapPath;
                    }
                }
                else
                {
                    path = request.Path;
                }


                PelnetiaLogger.LogTrace("Looking up StoragesystemId");

                // The storage system lookup happens after the path is built, so the junction-path
                // volume query above runs even for an unknown storage system.
                SDStorageSystemId sdStorageSystemId = StorageSystemManager.GetStorageSystemId(request.StorageSystem);

                if (sdStorageSystemId == null || !sdStorageSystemId.IsValid)
                {
                    // This method reports errors in response.Message, not in a Result property as
                    // the share methods do.
                    response = new SDGetActiveStorageFileSystemsResponse();
                    response.Message = new SDMessage();
                    response.Message.SDError = 102;
                    response.Message.Message = string.Format(SDResources.CIFSSERV_ERRORTHECR_227, request.StorageSystem);
                    
                    PelnetiaLogger.LogCriticalError(string.Format(CultureInfo.CurrentCulture, "Error: The credentials for Storagesystem {0} is not configured", request.StorageSystem));
                    return response;
                }

                PelnetiaLogger.LogTrace(string.Format(CultureInfo.CurrentCulture, "Storage system id: {0}", sdStorageSystemId.Identity));
                PelnetiaLogger.LogTrace("Getting a connection from pool");

                PelnetiaObjectHandle obj = PoolFactory.GetStorageConnectionPool(request).GetResource(sdStorageSystemId);
                using (obj)
                {
                    if (obj == null)
                    {
                        PelnetiaException nie = new PelnetiaException(string.Format(CultureInfo.CurrentCulture, SDResources.CIFSSERV_FAILEDTOGE_219, request.StorageSystem));

                        PelnetiaLogger.LogError(string.Format(CultureInfo.CurrentCulture, "Failed to get storage system connection for storage system id : {0}", request.StorageSystem));

                        throw nie;
                    }

                    StorageConnection storageConnection = obj.Instance;

                    Command psCommand = new Command("Read-NcDirectory");
                    psCommand.Parameters.Add("Controller", storageConnection.StorageSystem);
                    psCommand.Parameters.Add("Path", path);

                    IEnumerable<FileInfo> output = null;
                    try
                    {
                        PelnetiaLogger.LogTrace("invoking command");
                        output = storageConnection.PSInvoker.RunCommand<FileInfo>(psCommand);
                        PelnetiaLogger.LogTrace("invoking command-done");
                        // A null output is an error, while an empty listing passes through and
                        // yields an empty file system list.
                        if (output == null)
                         {
                           throw new PelnetiaException(string.Format(CultureInfo.CurrentCulture, SDResources.READ_NCDIRECTORY_INVALIDRES));
                         }
                       
                    }
                     catch(Exception e)
                    {
                        // Both cmdlet failures and the null-output exception are converted by
                        // ProcessPstException with the same read-directory message and rethrown to
                        // the outer catch.
                        PelnetiaException nse = PelnetiaException.ProcessPstException(e, SDResources.READ_NCDIRECTORY_INVALIDRES);
                        PelnetiaLogger.LogError(nse);
                        throw nse;
                    }

                    // The path that was read is passed along so each entry's SnapPath can be
                    // formed under it.
                    response = GenerateFileSystemResponse(output, path);

                    PelnetiaLogger.LogTrace("SDGetActiveStorageFileSystems Sucessfull");
                    return response;
                }

            }
            catch (Exception ex)
            {
                // Whatever stage failed, a response is ensured here and its Message replaced by a
                // PelnetiaException wrapping the original error, with code 102.
                if (response == null)
                {
                    response = new SDGetActiveStorageFileSystemsResponse();
                }

                if (response.Message == null)
                {
                    response.Message = new SDMessage();
                }


                PelnetiaException nfsex = new PelnetiaException(SDResources.GETACTIVESTORAGESFILESYSTEM_PROCESS_FAILED, ex);
                response.Message = nfsex;
                response.Message.SDError = 102;
                PelnetiaLogger.LogError("Catch Exception in SDGetActiveStorageFileSystems().");
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
        #endregion  
   

        
        #region Private Methods

        /// <summary>
        /// Converts each FileInfo returned by Read-NcDirectory into an SDActiveFileSystem with a
        /// SnapPath under the directory that was read; an empty input gives an empty but non-null
        /// list.
        /// </summary>
        private SDGetActiveStorageFileSystemsResponse GenerateFileSystemResponse(IEnumerable<FileInfo> output, string snapPath)
        {
            SDGetActiveStorageFileSystemsResponse response = new SDGetActiveStorageFileSystemsResponse();
            response.Message = new SDMessage();
            PelnetiaLogger.LogBeginFunction();
            
            try
            {
                response.SDFileSystem = new List<SDActiveFileSystem>();
                
                foreach (FileInfo item in output)
                {
                    SDActiveFileSystem info = new SDActiveFileSystem();
                    info.Name = item.Name.ToString();
                    // Missing size or timestamps become 0; present values are converted with the
                    // current culture, so a non-numeric or out-of-range value makes Convert throw,
                    // and GetFileSystems' outer catch then reports error 102.
                    info.Size = item.FileSize != null ? Convert.ToDecimal(item.FileSize, CultureInfo.CurrentCulture) : 0;
                    info.Type = item.FileType.ToString();
                    info.AccessedTimestamp = item.AccessedTimestamp != null ? Convert.ToUInt32(item.AccessedTimestamp, CultureInfo.CurrentCulture) : 0;
                    info.ChangedTimestamp = item.ChangedTimestamp != null ? Convert.ToUInt32(item.ChangedTimestamp, CultureInfo.CurrentCulture) : 0;
                    info.CreationTimestamp = item.CreationTimestamp != null ? Convert.ToUInt32(item.CreationTimestamp, CultureInfo.CurrentCulture) : 0;
                    // Entry paths join the read path and the entry name with a slash, e.g.
                    // /vol/vol1/.snapshot/snap1/data and name a.txt give
                    // /vol/vol1/.snapshot/snap1/data/a.txt.
                    info.SnapPath = string.Format("{0}/{1}", snapPath, info.Name);

                    response.SDFileSystem.Add(info);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            
            return response;
        }
        #endregion
    }
}

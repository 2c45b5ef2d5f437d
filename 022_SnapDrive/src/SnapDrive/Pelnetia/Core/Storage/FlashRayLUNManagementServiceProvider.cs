using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.HostUtilities;
using SnapDrive.Resources;


namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// To implement LUN related operations for Hicam FlashRay Cluster.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class FlashRayLUNManagementServiceProvider : SMCoreContracts.LunManagement
    {
        
        const long byte4K = 4096;
        /// <summary>
        /// byte8K through byte64K are the byte counts GetLUNMaxSize adds to a LUN's reported size.
        /// The amount is picked by the LUN's maxextentsize; for example, an extentBased_1M LUN gets
        /// 16384 added.
        /// </summary>
        const long byte8K = 8192;
        const long byte16K = 16384;
        const long byte32K = 32768;
        const long byte64K = 65536;
        

        /// <summary>
        /// Retrieves the LUNs from the FlashRay.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are a list of LUNs and other return conditions.
        /// </returns>
        public GetLunResponse GetLUNs(GetLunRequest request)
        {
            // Declared outside the try so the catch blocks and the final return can reach it. It
            // is assigned right after the begin-of-function log entry.
            GetLunResponse response = null;

            try
            {
                
                PelnetiaLogger.LogBeginFunction();

                response = new GetLunResponse();
                // SDError 0 marks success. Both catch blocks below overwrite it with 102, so
                // callers check this field rather than catching exceptions.
                response.Result.SDError = 0;
                // Only StorageSystem is required here. An empty LunName is valid and means "list
                // every LUN", so it is not validated.
                if (request == null || string.IsNullOrEmpty(request.StorageSystem))
                {
                    // The thrown exception is handled by the PelnetiaException catch below, which
                    // logs it and stores it as the response result.
                    PelnetiaException pelnetiaException = new PelnetiaException(SDResources.INVALID_INPUT_FOR_LUN_EMUNERATION, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // This is the collection URL, with the storage system name filled into the host
                // position. Without a LUN name, the GET returns all LUNs on that system.
                string lunUrl = FlashRayHelper.ConstructURL("https://{0}/webmapi/luns", request.StorageSystem);

                // With a LunName, only the name part of the given path is appended, so the URL
                // addresses one LUN. For a path ending in lun1, the URL becomes
                // .../webmapi/luns/lun1. The shape of the reply then differs, as the branch below
                // shows.
                if (!string.IsNullOrEmpty(request.LunName))
                {
                    string lunName = PathUtils.GetLunNameFromLunPath(request.LunName);
                    lunUrl += string.Format("/{0}", lunName);
                }

                // A null reply or a reply without a status is treated as a failed read before any
                // status code is looked at.
                responseContentType httpResponseObj = FlashRayHelper.HttpGet(lunUrl);
                if ((httpResponseObj == null) || (httpResponseObj.status == null))
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_GET_LUN);
                }

                // Only failed and inprocess are rejected; every other status code falls through as
                // success. The message text is taken from the error's errorMessage and
                // causeMessage.
                if (httpResponseObj.status.statusCode == replyCode.failed || httpResponseObj.status.statusCode == replyCode.inprocess)
                {
                    throw new PelnetiaException(string.Format(SDResources.FAILED_TO_GET_LUN_ERROR, httpResponseObj.error.errorMessage.text, httpResponseObj.error.causeMessage.text));
                }

                PelnetiaLogger.LogTrace("Enumeration of LUN-successful");


                // The list starts empty so both branches below can fill it and hand it to the same
                // conversion step.
                List<lunInfoType> lunsList = new List<lunInfoType>();
                // A collection reply is a container whose instances are converted one by one into
                // lunInfoType. A null container, null instances or zero instances all raise
                // NO_LUN_EXIST. An empty LUN list is therefore reported as an error, unlike in
                // GetLunMappingInfo.
                if (string.IsNullOrEmpty(request.LunName))
                {
                    containerType httpResponseObjFormat = JavaScriptSerializerHelper.ConvertToType<containerType>(httpResponseObj.result);
                    if (httpResponseObjFormat == null || httpResponseObjFormat.instances == null || httpResponseObjFormat.instances.Count() == 0)
                    {
                        throw new PelnetiaException(SDResources.NO_LUN_EXIST);
                    }
                    // Each instance is converted separately because the container holds untyped
                    // instances rather than lunInfoType objects.
                    lunsList = httpResponseObjFormat.instances.Select(inst => JavaScriptSerializerHelper.ConvertToType<lunInfoType>(inst)).ToList();
                }
                else
                {
                    // A single-LUN reply carries the LUN itself as the result. It is put into a
                    // one-element list, so callers that take Luns.First() receive this LUN.
                    lunInfoType httpResponseObjFormat = JavaScriptSerializerHelper.ConvertToType<lunInfoType>(httpResponseObj.result);
                    //adding http response as FlashRay lun
                    lunsList.Add(httpResponseObjFormat);

                }
                // The storage system name is passed along with the list, so the conversion to
                // contract LUN objects can carry it.
                response.Luns = FlashRayLunManagementHelper.GetLunInfoList(lunsList, request.StorageSystem);
            }

            catch (PelnetiaException exception)
            {
                //Log the error 
                PelnetiaLogger.LogError(exception);
                // The caught exception becomes the result object itself, so its message reaches
                // the caller unchanged.
                response.Result = exception;
                response.Result.SDError = 102;
            }

            catch (Exception exception)
            {
                //Log the error
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.FAILED_TO_GET_LUN, exception);

                // Any other exception is wrapped in a FAILED_TO_GET_LUN PelnetiaException, with
                // the original kept as the inner exception, so the caller always gets a
                // PelnetiaException in Result.
                PelnetiaLogger.LogError(pelnetiaException);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                // Runs on success, on both catch paths and on early returns, so every
                // begin-of-function log entry gets a matching end entry.
                PelnetiaLogger.LogEndFunction();
            }
            // The response is returned on both success and failure; only Result.SDError tells them
            // apart.
            return response;
        }

        /// <summary>
        /// Creates LUN in the FlashRay.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are LUNs full name and other return conditions.
        /// </returns>
        public CreateLunResponse CreateLUN(CreateLunRequest request)
        {
            CreateLunResponse response = null;
            try
            {

                PelnetiaLogger.LogBeginFunction();
                response = new CreateLunResponse();
                response.Result.SDError = 0;
                // Path, StorageSystem and Size are all required, and an empty string counts as
                // missing for each of them.
                if (request == null || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.StorageSystem) || string.IsNullOrEmpty(request.Size))
                {
                    PelnetiaException pelnetiaException = new PelnetiaException(SDResources.INVALID_INPUT_FOR_LUN_CREATION, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }
                // New LUNs are created by POSTing to the same collection URL that GetLUNs reads
                // from.
                string lunUrl = FlashRayHelper.ConstructURL("https://{0}/webmapi/luns", request.StorageSystem);

                lunCreateInputType lunCreateInput = new lunCreateInputType();

                // Only the LUN name taken from the path is sent; the storage system receives no
                // other path component.
                lunCreateInput.name = SnapDrive.Pelnetia.Common.Infrastructure.Utils.PathUtils.GetLunNameFromLunPath(request.Path);
                // A size containing a decimal point is passed to GeneralUtilities.ParseDataSize,
                // and the result is cast to ulong and sent as its digits. Any other size string is
                // forwarded in upper case, so "10g" is sent as "10G".
                if (request.Size.Contains('.'))
                {
                    // This zero value is the second argument to ParseDataSize.
                    long size = 0;
                    ulong sizeInInt = (ulong)GeneralUtilities.ParseDataSize(request.Size, size);
                    lunCreateInput.size = sizeInInt.ToString();
                }
                else
                {
                    lunCreateInput.size = request.Size.ToUpper();
                }

                // The serialized body is logged at trace level before sending, which lets a failed
                // request be compared with what was actually sent.
                string mapiRequest = JavaScriptSerializerHelper.GetMapiRequest(lunCreateInput);
                PelnetiaLogger.LogTrace(string.Format("mapiRequest: {0}", mapiRequest));

                // The reply is checked in the same order as in GetLUNs: missing reply or status
                // first, then failed or inprocess status codes.
                responseContentType httpResponseObj = FlashRayHelper.HttpPost(lunUrl, mapiRequest);

                if ((httpResponseObj == null) || (httpResponseObj.status == null))
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_CREATE_LUN);
                }

                if (httpResponseObj.status.statusCode == replyCode.failed || httpResponseObj.status.statusCode == replyCode.inprocess)
                {
                    throw new PelnetiaException(string.Format(SDResources.FAILED_TO_CREATE_LUN_ERROR, httpResponseObj.error.errorMessage.text, httpResponseObj.error.causeMessage.text));
                }

                PelnetiaLogger.LogTrace("Creation of LUN-successful");

                // A successful status alone is not enough. The result must also carry a non-empty
                // uuid, or the call fails with EMPTY_LUN_UUID.
                uuidType uuidObj = JavaScriptSerializerHelper.ConvertToType<uuidType>(httpResponseObj.result);
                if (uuidObj == null || string.IsNullOrEmpty(uuidObj.uuid))
                {
                    throw new PelnetiaException(SDResources.EMPTY_LUN_UUID);
                }

                PelnetiaLogger.LogTrace(string.Format("LUN uuid: {0}", uuidObj.uuid));
                // The new LUN is read back through GetLUNs using the full path as LunName. GetLUNs
                // reduces that path to the name itself and queries the single-LUN URL.
                GetLunRequest getLunRequest = new GetLunRequest();
                getLunRequest.StorageSystem = request.StorageSystem;
                getLunRequest.LunName = request.Path;
                // If this read-back fails, First() on its LUN list throws. The general catch then
                // reports FAILED_TO_CREATE_LUN, even though the POST above has already created the
                // LUN.
                GetLunResponse getLunResponse = this.GetLUNs(getLunRequest);
                // The first LUN in the list is returned directly, and FilerName is then set on
                // that same object to the storage system that was queried.
                response.LunInfo = getLunResponse.Luns.First();
                response.LunInfo.FilerName = request.StorageSystem;

                // Returning from inside the try still runs the finally block, so the
                // end-of-function entry is logged.
                return response;

            }
            catch (PelnetiaException pelnetiaException)
            {
                // The catch blocks in this method store the error without writing it to the error
                // log; only the input-validation failure above is logged.
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.FAILED_TO_CREATE_LUN, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Deletes LUN in the FlashRay.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Returns return conditions.
        /// </returns>
        public DeleteLunResponse DeleteLUN(DeleteLunRequest request)
        {
            DeleteLunResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                response = new DeleteLunResponse();
                response.Result.SDError = 0;

                // Both Path and StorageSystem are required, because deletion always targets one
                // named LUN.
                if (request == null || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException pelnetiaException = new PelnetiaException(SDResources.INVALID_INPUT_FOR_LUN_DELETION, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }
                string lunName = PathUtils.GetLunNameFromLunPath(request.Path);
                string lunUrl = FlashRayHelper.ConstructURL("https://{0}/webmapi/luns", request.StorageSystem);
                // force=true is added to the query string of the single-LUN URL. For lun1, the
                // request goes to .../webmapi/luns/lun1?force=true.
                lunUrl += string.Format("/{0}?force=true", lunName);

                // The DELETE reply is checked with the same missing-status and failed/inprocess
                // rules as the other calls. No result body is read.
                responseContentType httpResponseObj = FlashRayHelper.HttpDelete(lunUrl);

                if ((httpResponseObj == null) || (httpResponseObj.status == null))
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_DELETE_LUN);
                }

                if (httpResponseObj.status.statusCode == replyCode.failed || httpResponseObj.status.statusCode == replyCode.inprocess)
                {
                    throw new PelnetiaException(string.Format(SDResources.FAILED_TO_DELETE_LUN_ERROR, httpResponseObj.error.errorMessage.text, httpResponseObj.error.causeMessage.text));
                }

                // On success the response carries only Result with SDError 0; no LUN information
                // is returned.
                PelnetiaLogger.LogTrace("Deletion of LUN-successful");

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.FAILED_TO_DELETE_LUN, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;


        }

        /// <summary>
        /// Retrieves LUN mapping information from the FlashRay.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are a list of initiator group names and LUN ID and other return conditions.
        /// </returns>
        public GetLunMappingInfoResponse GetLunMappingInfo(GetLunMappingInfoRequest request)
        {
            GetLunMappingInfoResponse response = null;
            response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetLunMappingInfoResponse();
                response.Result.SDError = 0;

                // Only StorageSystem is required; Path is an optional list.
                if (request == null || string.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException pelnetiaException = new PelnetiaException("Invalid input specified for retrieving LUN mapping information", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // By default the URL lists the maps of every LUN on the system. When Path has
                // entries, only the first one is used, and the URL becomes
                // .../webmapi/luns/{name}/maps for that LUN. Any further paths are ignored.
                string lundMapUrl = FlashRayHelper.ConstructURL("https://{0}/webmapi/luns/maps", request.StorageSystem);
                string lunName=string.Empty;
                if(request.Path != null && request.Path.Count > 0)
                {
                    lunName = PathUtils.GetLunNameFromLunPath(request.Path.First());
                    lundMapUrl = FlashRayHelper.ConstructURL("https://{0}/webmapi/luns/{1}/maps", request.StorageSystem, lunName);
                }

                // A missing reply or status here is reported with FAILED_TO_GET_LUN, the same
                // message used for a failed LUN read.
                responseContentType httpResponseObj = FlashRayHelper.HttpGet(lundMapUrl);
                if ((httpResponseObj == null) || (httpResponseObj.status == null))
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_GET_LUN);
                }

                if (httpResponseObj.status.statusCode == replyCode.failed || httpResponseObj.status.statusCode == replyCode.inprocess)
                {
                    throw new PelnetiaException(string.Format(SDResources.FAILED_TO_GET_LUN, httpResponseObj.error.errorMessage.text));
                }

                PelnetiaLogger.LogTrace("Getting LUN mapping information-successful");


                // A null container or null instances list is an error, but a present, empty list
                // is not.
                containerType httpResponseObjFormat = JavaScriptSerializerHelper.ConvertToType<containerType>(httpResponseObj.result);
                if (httpResponseObjFormat == null || httpResponseObjFormat.instances == null)
                {
                    throw new PelnetiaException(SDResources.FAILED_GET_LUNMAPPING_INFO);
                }
                // An empty list is not an error, and the caller gets an empty mapping list.
                if (httpResponseObjFormat.instances.Count() == 0)
                {
                    PelnetiaLogger.LogTrace("There is no LUN mapped.");
                }

                // Every map instance is kept, with or without a volume name.
                List<lunMapInfoType> lunMapInfoList = httpResponseObjFormat.instances.Select(inst => JavaScriptSerializerHelper.ConvertToType<lunMapInfoType>(inst)).ToList();
                // Each map instance is converted first and then handed to
                // FlashRayLunManagementHelper to build the contract mapping list.
                response.LunMappingInfo = FlashRayLunManagementHelper.GetLunMappingInfoList(lunMapInfoList);
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.FAILED_GET_LUNMAPPING_INFO, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Creates LUN mapping.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public CreateLunMappingResponse CreateLUNMapping(CreateLunMappingRequest request)
        {
            CreateLunMappingResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                response = new CreateLunMappingResponse();
                response.Result.SDError = 0;
                // Path, StorageSystem and Igroup are all required, because a map ties one named
                // LUN to one initiator group.
                if (request == null || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.StorageSystem) || string.IsNullOrEmpty(request.Igroup))
                {
                    PelnetiaException pelnetiaException = new PelnetiaException("Invalid input specified for mapping LUN", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }
                // Mapping is an action endpoint that is called with PUT, not a resource under the
                // LUN's own URL.
                string lunUrl = FlashRayHelper.ConstructURL("https://{0}/webmapi/luns/action/map", request.StorageSystem);

                lunMapInputType lunMapInput = new lunMapInputType();

                // As in the other operations, only the name from the path is sent, together with
                // the igroup.
                lunMapInput.name = SnapDrive.Pelnetia.Common.Infrastructure.Utils.PathUtils.GetLunNameFromLunPath(request.Path);
                lunMapInput.igroup = request.Igroup;
                // The mapping query is sent without a Path, so it lists maps for every LUN on the
                // storage system. GetUnusedLunId then chooses the id from all ids currently in
                // use, and this happens before the map request is sent.
                GetLunMappingInfoRequest mappingInfoRequest = new GetLunMappingInfoRequest();
                mappingInfoRequest.StorageSystem = request.StorageSystem;
                GetLunMappingInfoResponse mappingInfoResponse = this.GetLunMappingInfo(mappingInfoRequest);
                // The chosen id is sent as lunid in the map request body.
                lunMapInput.lunid = FlashRayHelper.GetUnusedLunId(mappingInfoResponse.LunMappingInfo);

                string mapiRequest = JavaScriptSerializerHelper.GetMapiRequest(lunMapInput);
                PelnetiaLogger.LogTrace(string.Format("mapiRequest: {0}", mapiRequest));

                // The reply goes through the usual two checks: a missing reply or status first,
                // then a failed or inprocess status code.
                responseContentType httpResponseObj = FlashRayHelper.HttpPut(lunUrl, mapiRequest);

                if ((httpResponseObj == null) || (httpResponseObj.status == null))
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_CREATE_LUN_MAPPING);
                }

                if (httpResponseObj.status.statusCode == replyCode.failed || httpResponseObj.status.statusCode == replyCode.inprocess)
                {
                    throw new PelnetiaException(string.Format(SDResources.FAILED_TO_CREATE_LUN_MAPPING_ERROR, httpResponseObj.error.errorMessage.text, httpResponseObj.error.causeMessage.text));
                }

                PelnetiaLogger.LogTrace("Creation of LUN mapping-successful");


                //Retrieving mappedlunID
                lunMapOutputType lunInfo = JavaScriptSerializerHelper.ConvertToType<lunMapOutputType>(httpResponseObj.result);
                if (lunInfo == null)
                {
                    throw new PelnetiaException(SDResources.EMPTY_LUN_UUID);
                }
                PelnetiaLogger.LogTrace(string.Format("LUN mappedlunid: {0}", lunInfo.mappedlunid));

                // The LUN is read back after mapping, so the caller gets its current state.
                GetLunRequest getLunRequest = new GetLunRequest();
                getLunRequest.StorageSystem = request.StorageSystem;
                getLunRequest.LunName = request.Path;
                GetLunResponse getLunResponse = GetLUNs(getLunRequest);
                // Lun is built with its copy constructor from the first LUN in the list, and
                // FilerName is set on that new object.
                response.LunInfo = new Lun(getLunResponse.Luns.First());
                response.LunInfo.FilerName = request.StorageSystem;

                

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.FAILED_TO_CREATE_LUN_MAPPING, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Deletes LUN mapping.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public DeleteLunMappingResponse DeleteLUNMapping(DeleteLunMappingRequest request)
        {

            DeleteLunMappingResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                response = new DeleteLunMappingResponse();
                response.Result.SDError = 0;

                
                if (request == null || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.StorageSystem) || string.IsNullOrEmpty(request.Igroup))
                {
                    PelnetiaException pelnetiaException = new PelnetiaException("Invalid input specified for unmapping LUN", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // Unmapping uses the action/unmap endpoint with PUT, the counterpart of the map
                // call in CreateLUNMapping.
                string lunMapUrl = FlashRayHelper.ConstructURL("https://{0}/webmapi/luns/action/unmap", request.StorageSystem);

                lunUnmapInputType lunUnmapInput = new lunUnmapInputType();

                // Unmap, like map, create, delete and resize, sends only the name taken from the
                // path.
                lunUnmapInput.name = PathUtils.GetLunNameFromLunPath(request.Path);
                // The igroup tells the storage system which initiator group to remove from this
                // LUN's mappings.
                lunUnmapInput.igroup = request.Igroup;

                string mapiRequest = JavaScriptSerializerHelper.GetMapiRequest(lunUnmapInput);
                PelnetiaLogger.LogTrace(string.Format("mapiRequest: {0}", mapiRequest));

                // The reply is checked with the same missing-status and failed/inprocess rules as
                // the map call.
                responseContentType httpResponseObj = FlashRayHelper.HttpPut(lunMapUrl, mapiRequest);

                if ((httpResponseObj == null) || (httpResponseObj.status == null))
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_UNMAP_LUN);
                }

                if (httpResponseObj.status.statusCode == replyCode.failed || httpResponseObj.status.statusCode == replyCode.inprocess)
                {
                    throw new PelnetiaException(string.Format(SDResources.FAILED_TO_UNMAP_LUN_ERROR, httpResponseObj.error.errorMessage.text, httpResponseObj.error.causeMessage.text));
                }

                PelnetiaLogger.LogTrace("Unmap LUN-successful");
                // As after mapping, the LUN is read back, so the response reflects its mappings
                // after the unmap.
                GetLunRequest getLunRequest = new GetLunRequest();
                getLunRequest.StorageSystem = request.StorageSystem;
                getLunRequest.LunName = request.Path;
                GetLunResponse getLunResponse = GetLUNs(getLunRequest);
                response.LunInfo = new Lun(getLunResponse.Luns.First());
                response.LunInfo.FilerName = request.StorageSystem;


                

            }
            catch (PelnetiaException pelnetiaException)
            {
                // The error is stored first, so Result is set even if the following LunPath
                // assignment throws.
                response.Result = pelnetiaException;
                // This runs only on PelnetiaException and assumes the response already has a LunInfo
                // object to set the path on.
                response.LunInfo.LunPath = request.Path;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.FAILED_TO_UNMAP_LUN, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Retrieves LUN signature from the FlashRay.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public GetLunSignatureResponse GetLUNSignature(GetLunSignatureRequest request)
        {
            GetLunSignatureResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetLunSignatureResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0 and a trace entry,
                // so a caller sees a successful result with no signature data.
                PelnetiaLogger.LogTrace("Not applicable for Flashray.");

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                // The try block holds only logging and response setup, so this wrapper applies
                // only if one of those steps throws.
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_GET_SIGNATURE, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Set the LUN signature.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public SetLunSignatureResponse SetLUNSignature(SetLunSignatureRequest request)
        {
            SetLunSignatureResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new SetLunSignatureResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0, which a caller
                // reads as success.
                PelnetiaLogger.LogTrace("Not applicable for Flashray.");
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_SET_SIGNATURE, exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Retrieves attribute of the passed LUN from the FlashRay.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public GetLunAttributeResponse GetLUNAttribute(GetLunAttributeRequest request)
        {
            GetLunAttributeResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetLunAttributeResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0 and carries no
                // attribute values.
                PelnetiaLogger.LogTrace("Not applicable for Flashray.");

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_GET_GEOMETRY, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Set LUN attrbute.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public SetLunAttributeResponse SetLUNAttribute(SetLunAttributeRequest request)
        {
            SetLunAttributeResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new SetLunAttributeResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0, so the requested
                // attribute is not changed on the storage system.
                PelnetiaLogger.LogTrace("Not applicable for Flashray.");
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_GET_GEOMETRY, exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Retrieves geometry information of the passed LUN from the FlashRay.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public GetLunGeometryResponse GetLunGeometry(GetLunGeometryRequest request)
        {
            GetLunGeometryResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetLunGeometryResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0 and carries no
                // geometry values.
                PelnetiaLogger.LogTrace("Not applicable for Flashray.");

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_GET_GEOMETRY, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Get the LUN size.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public GetLunSizeResponse GetLUNSize(GetLunSizeRequest request)
        {
            GetLunSizeResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetLunSizeResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0 and carries no
                // size; GetLUNMaxSize is the method here that reads a LUN size.
                PelnetiaLogger.LogTrace("Not implemented yet");
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_GET_SIZE, exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Get the LUN disk ID.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public GetDiskGuidResponse GetDiskGuid(GetDiskGuidRequest request)
        {
            GetDiskGuidResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetDiskGuidResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0 and carries no disk
                // id.
                PelnetiaLogger.LogTrace("Not implemented yet");
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_GET_DISKID, exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Sets the LUN disk ID.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public SetDiskGuidResponse SetDiskGuid(SetDiskGuidRequest request)
        {
            SetDiskGuidResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new SetDiskGuidResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0, so the disk id is
                // not changed.
                PelnetiaLogger.LogTrace("Not implemented yet");
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_SET_DISKID, exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Read LUN content.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public LunReadRawResponse LUNReadRaw(LunReadRawRequest request)
        {
            LunReadRawResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new LunReadRawResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0 and carries no LUN
                // content.
                PelnetiaLogger.LogTrace("Not implemented yet");
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_LUN_READ_RAW, exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Write LUN content.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public LunWriteRawResponse LUNWriteRaw(LunWriteRawRequest request)
        {
            LunWriteRawResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new LunWriteRawResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0, so nothing is
                // written to the LUN.
                PelnetiaLogger.LogTrace("Not implemented yet");
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.LUN_MGMT_FAILED_LUN_WRITE_RAW, exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Queries and retrieves the information about a LUN
        /// </summary>
        /// <param name="request">Input request parameters</param>
        /// <returns>
        /// Information about the requested LUN
        /// </returns>
        public GetLunInfoResponse GetLunInfo(GetLunInfoRequest request)
        {
            GetLunInfoResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetLunInfoResponse();
                response.Result.SDError = 0;

                // Path and StorageSystem are required, so this method always asks GetLUNs for a
                // single LUN rather than the whole list.
                if (request == null || string.IsNullOrEmpty(request.Path) || string.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException pelnetiaException = new PelnetiaException("Invalid input specified for retrieving LUN information", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                // This method makes no HTTP call of its own; it reuses GetLUNs with the path as
                // LunName.
                GetLunRequest getLunRequest = new GetLunRequest();
                getLunRequest.StorageSystem = request.StorageSystem;
                getLunRequest.LunName = request.Path;
                GetLunResponse getLunResponse = GetLUNs(getLunRequest);

                // A failed lookup passes the GetLUNs result through as-is, including its error and
                // SDError 102, and returns early. The finally block still logs the end of the
                // function.
                if (getLunResponse == null || getLunResponse.Result.SDError != 0  ) 
                {
                    response.Result = getLunResponse.Result;
                    return response;
                }
                else if( getLunResponse.Luns != null && getLunResponse.Luns.Count() > 0 )
                {
                    // The first LUN is copied into a new Lun object.
                    response.LunInfo = new Lun(getLunResponse.Luns.First());
                }
            }

            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to retrieve LUN information", exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Resize LUN.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public ResizeLunResponse ResizeLUN(ResizeLunRequest request)
        {
            ResizeLunResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                response = new ResizeLunResponse();
                response.Result.SDError = 0;

                if (request == null ||
                    string.IsNullOrEmpty(request.Path) ||
                    string.IsNullOrEmpty(request.StorageSystem) ||
                    request.NewSize <= 0)
                {
                    PelnetiaException pelnetiaException = 
                        new PelnetiaException("Invalid input specified for resizing LUN", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                PelnetiaLogger.LogTrace(
                    string.Format("Controller: '{0}', Path: '{1}', NewSize: '{2}'",
                    request.StorageSystem, request.Path, request.NewSize));

                string lunUrl = FlashRayHelper.ConstructURL("https://{0}/webmapi/luns/action/resize", request.StorageSystem);

                lunResizeInputType resizeInputType = new lunResizeInputType();

                resizeInputType.name = SnapDrive.Pelnetia.Common.Infrastructure.Utils.PathUtils.GetLunNameFromLunPath(request.Path);
                resizeInputType.size = Convert.ToString((request.NewSize / 1024.000).ToString()) + "K";

                string mapiRequest = JavaScriptSerializerHelper.GetMapiRequest(resizeInputType);
                PelnetiaLogger.LogTrace(string.Format("mapiRequest: {0}", mapiRequest));
                responseContentType httpResponseObj = FlashRayHelper.HttpPut(lunUrl, mapiRequest);

                if ((httpResponseObj == null) || (httpResponseObj.status == null))
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_RESIZE_LUN);
                }

                if (httpResponseObj.status.statusCode != replyCode.SUCCESS)
                {
                    throw new PelnetiaException(
                        string.Format(SDResources.FAILED_TO_RESIZE_LUN_ERROR,
                        httpResponseObj.error.errorMessage.text, 
                        httpResponseObj.error.causeMessage.text));
                }

                PelnetiaLogger.LogTrace("LUN Resize-successful");

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException(SDResources.FAILED_TO_RESIZE_LUN, exception);

                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }


        /// <summary>
        /// Gets the inquiry information of a LUN over FC path. Returns information like
        /// Serial Number, Vendor / Ontap / Fs type information.
        /// </summary>
        /// <param name="request">Storage system, full LUN path</param>
        /// <returns></returns>
        public GetLUNInquiryInfoResponse GetLUNInquiryInfo(GetLUNInquiryInfoRequest request)
        {

            GetLUNInquiryInfoResponse response = null;
            try
            {

                PelnetiaLogger.LogBeginFunction();
                response = new GetLUNInquiryInfoResponse();
                response.Result.SDError = 0;
                
                // No storage call is made. The response returns with SDError 0 and carries no
                // inquiry data.
                PelnetiaLogger.LogTrace("Not implemented yet");

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to get SCSI Inquiry Info of LUN", exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Offline LUN.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public OfflineLunResponse OfflineLun(OfflineLunRequest request)
        {
            OfflineLunResponse response = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new OfflineLunResponse();
                response.Result.SDError = 0;
                // No storage call is made. The response returns with SDError 0, so the LUN stays
                // in its current state on the storage system.
                PelnetiaLogger.LogTrace("Not implemented yet");
                
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to offline LUN", exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;


        }

        /// <summary>
        /// Online LUN.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public OnlineLunResponse OnlineLun(OnlineLunRequest request)
        {
            // The response is returned exactly as constructed, with no request check, no logging
            // and no SDError assignment.
            OnlineLunResponse response = new OnlineLunResponse();

            return response;
        }

        /// <summary>
        /// Gets the serial number of a LUN
        /// </summary>
        /// <param name="request">
        /// mandatory : Storage system, LUN full path
        /// </param>
        /// <returns></returns>
        public GetLunSerialNumberResponse GetLunSerialNumber(GetLunSerialNumberRequest request)
        {
            // The response is returned exactly as constructed, with no request check, no logging
            // and no storage call.
            GetLunSerialNumberResponse response = new GetLunSerialNumberResponse();

            return response;
        }

        /// <summary>
        /// Sets the serial number of a LUN
        /// </summary>
        /// <param name="request">
        /// mandatory : Storage system, LUN full path, 
        ///                     new LUN serial number
        /// optional: Enforce / override in progress flag
        /// </param>
        /// <returns></returns>
        public SetLunSerialNumberResponse SetLunSerialNumber(SetLunSerialNumberRequest request)
        {
            // The response is returned exactly as constructed, so the serial number on the storage
            // system is not changed.
            SetLunSerialNumberResponse  response = new SetLunSerialNumberResponse(); 
            
            return response;
        }


        /// <summary>
        /// Gets target serial number of a LUN
        /// </summary>
        /// <param name="request">
        /// mandatory : Storage system, LUN full path
        /// </param>
        /// <returns></returns>
        public GetTargetLunSerialNumberResponse GetTargetLunSerialNumber(GetTargetLunSerialNumberRequest request)
        {
            GetTargetLunSerialNumberResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetTargetLunSerialNumberResponse();
                // Only SDError 0 is set: there is no trace entry and no storage call, so the
                // response carries no serial number.
                response.Result.SDError = 0;

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to get target serial number of LUN", exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }
        /// <summary>
        /// Gets target LUN path of a source LUN
        /// </summary>
        /// <param name="request">
        /// mandatory : Storage system, source LUN full path
        /// </param>
        /// <returns></returns>
        public GetTargetLunPathResponse GetTargetLunPath(GetTargetLunPathRequest request)
        {
            GetTargetLunPathResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetTargetLunPathResponse();
                // Only SDError 0 is set, so the response carries no target path.
                response.Result.SDError = 0;

            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to get target lun path", exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Creates a target LUN and associates it with a source LUN
        /// </summary>
        /// <param name="request">
        /// mandatory : Storage system, source LUN full path, destination aggrgate, target LUN name
        /// optional: constituent volume count, constituent volume size, Policy (performance / capacity)
        /// </param>
        /// <returns></returns>
        public CreateTargetLunResponse CreateTargetLun(CreateTargetLunRequest request)
        {
            // The response is returned exactly as constructed; no LUN is created.
            CreateTargetLunResponse response = new CreateTargetLunResponse(); 
            
            return response;
            
        }
        /// <summary>
        /// Rename a given LUN.
        /// </summary>
        /// <param name="request">Input request parameters.</param>
        /// <returns>
        /// Output parameters are return conditions.
        /// </returns>
        public RenameLunResponse RenameLUN(RenameLunRequest request)
        {
            // The response is returned exactly as constructed; the LUN keeps its name.
            RenameLunResponse response = new RenameLunResponse();
            return response;
        }
        /// <summary>
        /// Returns size with and without snapshot reserve
        /// </summary>
        /// <param name="request">
        /// mandatory: Storage system name, LUN full path
        /// </param>
        /// <returns></returns>
        public GetLUNMaxSizeResponse GetLUNMaxSize(GetLUNMaxSizeRequest request)
        {
            GetLUNMaxSizeResponse response = null;

            try
            {
                PelnetiaLogger.LogBeginFunction();
                response = new GetLUNMaxSizeResponse();
                response.Result.SDError = 0;

                // Path and StorageSystem are required, because the size is read from one named
                // LUN.
                if (request == null || string.IsNullOrEmpty(request.Path) ||
                    string.IsNullOrEmpty(request.StorageSystem))
                {
                    PelnetiaException pelnetiaException = new PelnetiaException("Invalid input specified for retrieving LUN information", SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(pelnetiaException);
                    throw pelnetiaException;
                }

                string lunName = PathUtils.GetLunNameFromLunPath(request.Path);
                // This builds the same single-LUN URL that GetLUNs uses when a name is given, for
                // example .../webmapi/luns/lun1.
                string lunUrl = string.Format("{0}/{1}", FlashRayHelper.ConstructURL("https://{0}/webmapi/luns", request.StorageSystem), lunName);
                responseContentType httpResponseObj = FlashRayHelper.HttpGet(lunUrl);
                if ((httpResponseObj == null) || (httpResponseObj.status == null))
                {
                    throw new PelnetiaException(SDResources.FAILED_TO_GET_LUN);
                }

                if (httpResponseObj.status.statusCode == replyCode.failed || httpResponseObj.status.statusCode == replyCode.inprocess)
                {
                    throw new PelnetiaException(string.Format(SDResources.FAILED_TO_GET_LUN_ERROR, httpResponseObj.error.errorMessage.text, httpResponseObj.error.causeMessage.text));
                }

                PelnetiaLogger.LogTrace("Get LUN Info-successful");

                // A single-LUN reply is the LUN object itself, so it is converted directly without
                // a container.
                lunInfoType httpResponseObjFormat = JavaScriptSerializerHelper.ConvertToType<lunInfoType>(httpResponseObj.result);
                // The reported size is the starting value; the switch below adds a padding to it.
                response.SizeWithoutSnapshotReserve = httpResponseObjFormat.size;
                
                //add reserved bytes for each block size
                switch (httpResponseObjFormat.maxextentsize)
                { 
                    // The padding depends on the extent size: baaas_512 adds 8192, extentBased_1M
                    // 16384, baaas_8K 32768, and baaas_64K 65536. For a size of 1073741824 with
                    // baaas_512, the result is 1073741824 + 8192 = 1073750016.
                    case maxExtentSizeEnum.baaas_512:
                        response.SizeWithoutSnapshotReserve += byte8K;
                        break;
                    case maxExtentSizeEnum.extentBased_1M:
                        response.SizeWithoutSnapshotReserve += byte16K;
                        break;
                    case maxExtentSizeEnum.baaas_8K:
                        response.SizeWithoutSnapshotReserve += byte32K;
                        break;
                    case maxExtentSizeEnum.baaas_64K:
                        response.SizeWithoutSnapshotReserve += byte64K;
                        break;
                    // baaas_4K and any extent size not listed here add the largest padding, 65536,
                    // the same amount as baaas_64K.
                    case maxExtentSizeEnum.baaas_4K:
                    default:
                        response.SizeWithoutSnapshotReserve += byte64K;
                        break;
                }

                // No separate snapshot reserve is computed, so both size fields end up with the
                // same padded value.
                response.SizeWithSnapshotReserve = response.SizeWithoutSnapshotReserve;
            }
            catch (PelnetiaException pelnetiaException)
            {
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            catch (Exception exception)
            {
                PelnetiaException pelnetiaException = new PelnetiaException("Failed to retrieve LUN information", exception);
                response.Result = pelnetiaException;
                response.Result.SDError = 102;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Adds given nodes to the specified LUN map. It is mainly 
        /// used for adjusting path info for LUNs
        /// </summary>
        /// <param name="request">
        /// mandatory: Storage system, nodes and lun path
        /// </param>
        /// <returns></returns>
        public AddLunMapReportingNodesResponse AddLunMapReportingNodes(AddLunMapReportingNodesRequest request)
        {
            // The response is returned exactly as constructed, and no reporting nodes are added.
            AddLunMapReportingNodesResponse response = new AddLunMapReportingNodesResponse(); 

            return response;

        }

        /// <summary>
        /// Removes given nodes to the specified LUN map. It is mainly 
        /// used for adjusting path info for LUNs
        /// </summary>
        /// <param name="request">
        /// mandatory: Storage system, nodes and lun path
        /// </param>
        /// <returns></returns>
        public RemoveLunMapReportingNodesResponse RemoveLunMapReportingNodes(RemoveLunMapReportingNodesRequest request)
        {

            // The response is returned exactly as constructed, and no reporting nodes are removed.
            RemoveLunMapReportingNodesResponse response = new RemoveLunMapReportingNodesResponse(); 

            return response;

        }
        /// <summary>
        /// Returns the service state of all the devices in the device list.
        /// </summary>
        /// <param name="request">
        /// mandatory: Storage system name
        /// optional: device list
        /// </param>
        /// <returns></returns>
        public GetLUNInitiatorLoggedInResponse GetLUNInitiatorLoggedIn(
            GetLUNInitiatorLoggedInRequest request)
        {
            // The response is returned exactly as constructed, with no device state filled in for
            // any device in the request.
            GetLUNInitiatorLoggedInResponse response =
                new GetLUNInitiatorLoggedInResponse(); 
            return response;
        }
      
    }
}

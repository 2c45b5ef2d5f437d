/*
 * Manages initiator groups on a FlashRay array through its web management API, one request per
 * operation. Each operation checks its request, builds an https URL from the array address with
 * FlashRayHelper.ConstructURL, sends a GET, POST, PUT or DELETE (with a JSON body from
 * GetMapiRequest where needed) and treats a missing reply or a REJECTED or FAILURE status as an
 * error. GetIgroup can first ask the LUN management provider, reached through
 * StorageServiceProviderFactory, which groups a LUN is mapped to, and then fetches the first of
 * those groups. Replies are converted with JavaScriptSerializerHelper.ConvertToType and turned
 * into contract objects by FlashRayIgroupManagementHelper. The class has no fields, so calls share
 * no state and need no set order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using SnapDrive.Pelnetia.Common;
using Logging = SnapDrive.Pelnetia.Common.Logging;
using Infrastructure = SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// Each public method returns its outcome in Result instead of throwing. An PelnetiaException keeps
    /// its own message. Any other exception is wrapped in a new PelnetiaException, except where a method
    /// handles it differently. Both cases set SDError to SDU_ERROR_PELNETIA_ERROR.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class FlashRayIgroupManagementServiceProvider : SMCoreContracts.IgroupManagement
    {
        /// <summary>
        /// Lists initiator groups on the array in StorageSystem. With no names, given or mapped
        /// to Lun, every group is returned. Otherwise a single named group is fetched. When Lun is
        /// given, the groups mapped to that LUN are looked up first.
        /// </summary>
        public SMCoreContracts.GetIgroupResponse GetIgroup(SMCoreContracts.GetIgroupRequest request)
        {
            // Declared outside the try so the catch and finally blocks can reach it; it is
            // assigned as the first step inside the try, before validation, so any failure is
            // written into this fresh response.
            SMCoreContracts.GetIgroupResponse response = null;
            try
            {
                Logging.PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.GetIgroupResponse();
                // SDError 0 marks success; only the catch blocks set it to an error code, so
                // callers should check SDError before reading Igroups.
                response.Result.SDError = 0;

                #region Validations
                // Only the array address is required; empty Lun and empty IgroupNames together
                // mean every group on the array is listed.
                if (request == null || String.IsNullOrEmpty(request.StorageSystem))
                {
                    var exp = new SMCoreContracts.PelnetiaException("Invalid input specified for retrieving IGroup", SnapDrive.Resources.SDResources.CIFSSERV_PLEASEVERI_232);
                    Logging.PelnetiaLogger.LogError(exp);
                    throw exp;
                }
                #endregion

                #region Include LUN match in IGroup Generation

                // A LUN path makes the groups mapped to it the names to search for; they are
                // appended to request.IgroupNames, so the caller's request object is changed by
                // this call.
                if(!String.IsNullOrEmpty(request.Lun))
                {
                    Logging.PelnetiaLogger.LogTrace("Including a LUN match for igroup");
                    try
                    {
                        List<string> lunIgroups;
                        // GetLunMapping fills lunIgroups with the InitiatorGroup of every mapping
                        // entry for the LUN, which may be several names.
                        var lunMappingResponse = GetLunMapping(request, out lunIgroups);
                        // GetLunMapping throws rather than returning a nonzero SDError. The thrown
                        // exception reaches the catch below and then the outer PelnetiaException
                        // handler.
                        if (lunMappingResponse.Result.SDError != 0)
                        {
                            response.Result.Message = String.Format(Resources.SDResources.CIFSSERV_ERRORTHECR_227, request.Lun);
                            Logging.PelnetiaLogger.LogCriticalError(response.Result.Message);
                            return response;
                        }

                        // Appending after any names the caller gave keeps those first, and only
                        // the first is queried below; e.g. IgroupNames ["g1"] plus LUN groups
                        // ["g2","g3"] gives ["g1","g2","g3"] and only g1 is fetched.
                        request.IgroupNames.AddRange(lunIgroups);
                    }
                    catch (Exception ex)
                    {
                        response.Result.Message = ex.Message;
                        // Rethrown so the outer handlers set SDError: a PelnetiaException from
                        // GetLunMapping keeps its own message, anything else is wrapped as "Failed
                        // to get IGroup information".
                        throw ex;
                    }
                }
                #endregion

                #region Get IGroup Info

                // With no names the bare collection URL lists all groups; with names ["g1"] the
                // URL becomes .../webmapi/igroups/g1 and returns that one group.
                string URL = FlashRayHelper.ConstructURL("https://{0}/webmapi/igroups", request.StorageSystem);

                if (request.IgroupNames.Count() > 0)
                {
                    // Only pick the first igroup for search.
                    URL = URL + String.Format("/{0}", request.IgroupNames.First());
                }

                // HttpGet returns the parsed API reply; a null reply or one without status is
                // treated as a failed call.
                var mapiResponse = FlashRayHelper.HttpGet(URL);

                if (mapiResponse == null || mapiResponse.status == null)
                {
                    throw new SMCoreContracts.PelnetiaException("Failed to get Igroups from FlashRay.");
                }

                // REJECTED and FAILURE are the two status codes taken as errors, and the reply's
                // error and cause texts go into the message; any other status continues as
                // success.
                if (mapiResponse.status.statusCode == SMCoreContracts.replyCode.REJECTED ||
                    mapiResponse.status.statusCode == SMCoreContracts.replyCode.FAILURE)
                {
                    throw new SMCoreContracts.PelnetiaException(String.Format("Failed to get Igroups from FlashRay. Error: {0}. Details: {1}", mapiResponse.error.errorMessage.text, mapiResponse.error.causeMessage.text));
                }

                Logging.PelnetiaLogger.LogTrace("Retrieval of IGroup information-successful");

                // Both branches fill this one list, so the helper below always converts the same
                // shape however many groups came back.
                var igroupInfoList = new List<SMCoreContracts.iGroupInfoType>();
                // Repeats the choice made when building the URL, so a collection reply is read as
                // a container and a single-group reply as one object.
                if (request.IgroupNames.Count() <= 0)
                {
                    // Multiple igroups are returned when igroup name is not specified in request.
                    var containerType = Infrastructure.JavaScriptSerializerHelper.ConvertToType<SMCoreContracts.containerType>(mapiResponse.result);
                    // An empty listing is reported as an error, not as an empty Igroups result.
                    if (containerType == null || containerType.instances == null || containerType.instances.Count() == 0)
                    {
                        throw new SMCoreContracts.PelnetiaException(Resources.SDResources.FAILED_GET_LUNMAPPING_INFO);
                    }

                    // Each container instance is converted on its own into iGroupInfoType.
                    igroupInfoList = containerType.instances.Select(inst => Infrastructure.JavaScriptSerializerHelper.ConvertToType<SMCoreContracts.iGroupInfoType>(inst)).ToList();
                }
                else
                {
                    // A named lookup carries the group directly in result, with no container
                    // around it.
                    var igroupInfo = Infrastructure.JavaScriptSerializerHelper.ConvertToType<SMCoreContracts.iGroupInfoType>(mapiResponse.result);
                    igroupInfoList.Add(igroupInfo);
                }                

                // GetIgroups maps the API records into the contract IGroup objects returned to the
                // caller.
                response.Igroups = FlashRayIgroupManagementHelper.GetIgroups(igroupInfoList);
                return response;
                #endregion
            }
            catch (SMCoreContracts.PelnetiaException ex)
            {
                // The thrown exception itself becomes Result, so its message and resource text
                // reach the caller unchanged.
                response.Result = ex;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception under a fixed message.
                var exp = new SMCoreContracts.PelnetiaException("Failed to get IGroup information", ex);
                response.Result = exp;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            finally
            {
                // Runs on every exit, including the returns inside the try, pairing with
                // LogBeginFunction.
                Logging.PelnetiaLogger.LogEndFunction();
            }

            // Reached only after a catch; every successful path returns from inside the try.
            return response;
        }

        /// <summary>
        /// Creates a group with a POST carrying name, OS type and optional initiators, then builds
        /// the returned IGroup from the array reply and fills any field still blank from the
        /// request.
        /// </summary>
        public SMCoreContracts.CreateIgroupResponse CreateIgroup(SMCoreContracts.CreateIgroupRequest request)
        {
            SMCoreContracts.CreateIgroupResponse response = null;
            try
            {
                Logging.PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.CreateIgroupResponse();
                response.Result.SDError = 0;

                #region Validations
                // Name and array address are required; Type, Protocol and Initiators may be empty.
                if (request == null || String.IsNullOrEmpty(request.Name) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    var exp = new SMCoreContracts.PelnetiaException("Invalid input specified for creating IGroup", SnapDrive.Resources.SDResources.CIFSSERV_PLEASEVERI_232);
                    Logging.PelnetiaLogger.LogError(exp);
                    throw exp;
                }
                #endregion

                var URL = FlashRayHelper.ConstructURL("https://{0}/webmapi/igroups", request.StorageSystem);

                var igroupCreateInput = new SMCoreContracts.iGroupCreateInputType();
                igroupCreateInput.name = request.Name;

                var osType = request.Type;
                // Matched without regard to case and replaced by "windows" before parsing, so
                // "Hyper_V" is parsed as "windows".
                if(!String.IsNullOrEmpty(osType) && osType.ToLower().Equals("hyper_v"))
                {
                    osType = "windows";
                }

                // Default value is solaris
                SMCoreContracts.osTypeEnum osTypeEnum;
                // TryParse ignores case; a null, empty or unrecognised Type fails here and the
                // group is created as solaris.
                if (Enum.TryParse(osType, true, out osTypeEnum))
                {
                    igroupCreateInput.ostype = osTypeEnum;
                }
                else
                {
                    igroupCreateInput.ostype = SMCoreContracts.osTypeEnum.solaris;
                }

                // Initiators are sent only when the list has entries; a null list makes Count()
                // throw, which the general catch wraps as "Failed to create Igroup".
                if (request.Initiators.Count() > 0)
                {
                    igroupCreateInput.initiators = request.Initiators;
                }
                
                // Serialises the input into the JSON body that HttpPost sends.
                string igroupCreateInputJson = Infrastructure.JavaScriptSerializerHelper.GetMapiRequest(igroupCreateInput);

                var mapiResponse = FlashRayHelper.HttpPost(URL, igroupCreateInputJson);

                if (mapiResponse == null || mapiResponse.status == null)
                {
                    throw new SMCoreContracts.PelnetiaException("Failed to create Igroup on FlashRay.");
                }

                if (mapiResponse.status.statusCode == SMCoreContracts.replyCode.REJECTED ||
                    mapiResponse.status.statusCode == SMCoreContracts.replyCode.FAILURE)
                {
                    throw new SMCoreContracts.PelnetiaException(String.Format("Failed to create Igroup on FlashRay. Error: {0}. Details: {1}", mapiResponse.error.errorMessage.text, mapiResponse.error.causeMessage.text));
                }

                Logging.PelnetiaLogger.LogTrace("Creation of IGroup-successful");

                // A non-empty uuid is what marks the creation as successful; the initiator details
                // in the reply are optional.
                var igroupCreateOutput = Infrastructure.JavaScriptSerializerHelper.ConvertToType<SMCoreContracts.iGroupCreateOutputType>(mapiResponse.result);
                if (igroupCreateOutput == null || String.IsNullOrEmpty(igroupCreateOutput.uuid))
                {
                    Logging.PelnetiaLogger.LogError("Invalid response returned from FlashRay. The uuid of the Igroup is empty.");
                    throw new SMCoreContracts.PelnetiaException("Invalid response returned from FlashRay. The uuid of the Igroup is empty.");
                }

                // A fresh output object holding only the uuid and the typed initiator records is
                // passed to the helper, not the raw converted reply.
                var igroupInfo = new SMCoreContracts.iGroupCreateOutputType();
                igroupInfo.uuid = igroupCreateOutput.uuid;

                if (igroupCreateOutput.initiatorsinfo != null && igroupCreateOutput.initiatorsinfo.Count() > 0)
                {
                    // Each initiator entry is converted on its own into initiatorInfoType, as
                    // group instances are in GetIgroup.
                    igroupInfo.initiatorsinfo = igroupCreateOutput.initiatorsinfo.Select(initiatorInfo => Infrastructure.JavaScriptSerializerHelper.ConvertToType<SMCoreContracts.initiatorInfoType>(initiatorInfo)).ToList();

                    response.Igroup = FlashRayIgroupManagementHelper.GetIgroup(igroupInfo);

                    // A null from the helper is an error here because initiator data was present
                    // to build from.
                    if(response.Igroup == null)
                    {
                        Logging.PelnetiaLogger.LogError("Invalid response returned. Igroup information is null.");
                        throw new SMCoreContracts.PelnetiaException("Invalid response returned from FlashRay. Igroup information is null.");
                    }
                }
                else
                {
                    // With no initiator details in the reply, the IGroup is built from the new
                    // uuid and the initiators the request sent.
                    response.Igroup = new SMCoreContracts.IGroup();

                    response.Igroup.InitiatorGroupUuid = igroupCreateOutput.uuid;
                    if (request.Initiators.Count() > 0)
                    {
                        response.Igroup.Initiators = request.Initiators;
                    }
                }

                // The four checks below fill only fields still empty, so values built from the
                // array reply take precedence over the request's.
                if (String.IsNullOrEmpty(response.Igroup.InitiatorGroupName))
                {
                    response.Igroup.InitiatorGroupName = request.Name;
                }

                if (String.IsNullOrEmpty(response.Igroup.InitiatorGroupOsType))
                {
                    // ostype holds the resolved enum value, so an empty Type is reported as
                    // "solaris", not as an empty string.
                    response.Igroup.InitiatorGroupOsType = igroupCreateInput.ostype.ToString();
                }

                if (String.IsNullOrEmpty(response.Igroup.InitiatorGroupType))
                {
                    // Copied from request.Protocol unchanged, so it stays empty when no protocol
                    // was given.
                    response.Igroup.InitiatorGroupType = request.Protocol;
                }

                if (String.IsNullOrEmpty(response.Igroup.StorageSystem))
                {
                    response.Igroup.StorageSystem = request.StorageSystem;
                }

                return response;
            }
            catch (SMCoreContracts.PelnetiaException ex)
            {
                response.Result = ex;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            catch (Exception ex)
            {
                var exp = new SMCoreContracts.PelnetiaException("Failed to create Igroup", ex);
                response.Result = exp;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            finally
            {
                Logging.PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Adds the request's initiators to a named group with a PUT to the add action; nothing
        /// from the reply is copied into the response.
        /// </summary>
        public SMCoreContracts.AddInitiatorToIgroupResponse AddInitiatorToIgroup(SMCoreContracts.AddInitiatorToIgroupRequest request)
        {
            SMCoreContracts.AddInitiatorToIgroupResponse response = null;
            try
            {
                Logging.PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.AddInitiatorToIgroupResponse();
                response.Result.SDError = 0;
                // Input checks are done by IGroupHelper.ValidateRequest; any exception it throws
                // is handled by the catch blocks below like any other.
                IGroupHelper.ValidateRequest(request);

                var URL = FlashRayHelper.ConstructURL("https://{0}/webmapi/igroups/action/add", request.StorageSystem);

                // The group is named in the JSON body, not in the URL.
                var igroupModifyInput = new SMCoreContracts.iGroupModifyInputType();               
                igroupModifyInput.name = request.Name;
                igroupModifyInput.initiators = request.Initiators;

                string igroupModifyInputJson = Infrastructure.JavaScriptSerializerHelper.GetMapiRequest(igroupModifyInput);

                var mapiResponse = FlashRayHelper.HttpPut(URL, igroupModifyInputJson);

                if (mapiResponse == null || mapiResponse.status == null)
                {
                    throw new SMCoreContracts.PelnetiaException("Failed to add initiator to Igroup on FlashRay.");
                }

                if (mapiResponse.status.statusCode == SMCoreContracts.replyCode.REJECTED ||
                    mapiResponse.status.statusCode == SMCoreContracts.replyCode.FAILURE)
                {
                    throw new SMCoreContracts.PelnetiaException(String.Format("Failed to add initiator to Igroup on FlashRay. Error: {0}. Details: {1}", mapiResponse.error.errorMessage.text, mapiResponse.error.causeMessage.text));
                }

                Logging.PelnetiaLogger.LogTrace("Adding initiator to Igroup-successful");

                // On success the response carries only Result, with SDError still 0.
                return response;
            }
            catch (SMCoreContracts.PelnetiaException ex)
            {
                response.Result = ex;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            catch (Exception ex)
            {
                var exp = new SMCoreContracts.PelnetiaException("Failed to add initiators to IGroup", ex);
                response.Result = exp;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            finally
            {
                Logging.PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Removes initiators from a named group with a PUT to the remove action, using the same
        /// body type as AddInitiatorToIgroup.
        /// </summary>
        public SMCoreContracts.RemoveInitiatorFromIgroupResponse RemoveInitiatorFromIgroup(SMCoreContracts.RemoveInitiatorFromIgroupRequest request)
        {
            SMCoreContracts.RemoveInitiatorFromIgroupResponse response = null;
            try
            {

                Logging.PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.RemoveInitiatorFromIgroupResponse();
                response.Result.SDError = 0;

                #region Validations
                // Checked here in the method rather than by IGroupHelper, and a non-empty
                // initiator list is required.
                if (request == null || String.IsNullOrEmpty(request.Name) || request.Initiators == null || request.Initiators.Count <= 0)
                {
                    var exp = new SMCoreContracts.PelnetiaException("Invalid input specified for removing initiators from IGroup", SnapDrive.Resources.SDResources.CIFSSERV_PLEASEVERI_232);
                    Logging.PelnetiaLogger.LogError(exp);
                    throw exp;
                }
                #endregion

                var URL = FlashRayHelper.ConstructURL("https://{0}/webmapi/igroups/action/remove", request.StorageSystem);

                var igroupModifyInput = new SMCoreContracts.iGroupModifyInputType();
                igroupModifyInput.name = request.Name;
                igroupModifyInput.initiators = request.Initiators;

                string igroupModifyInputJson = Infrastructure.JavaScriptSerializerHelper.GetMapiRequest(igroupModifyInput);

                // Same call as the add path; only the action segment of the URL differs.
                var mapiResponse = FlashRayHelper.HttpPut(URL, igroupModifyInputJson);

                if (mapiResponse == null || mapiResponse.status == null)
                {
                    throw new SMCoreContracts.PelnetiaException("Failed to remove initiators from Igroup on FlashRay.");
                }

                if (mapiResponse.status.statusCode == SMCoreContracts.replyCode.REJECTED ||
                    mapiResponse.status.statusCode == SMCoreContracts.replyCode.FAILURE)
                {
                    throw new SMCoreContracts.PelnetiaException(String.Format("Failed to remove initiators from Igroup on FlashRay. Error: {0}. Details: {1}", mapiResponse.error.errorMessage.text, mapiResponse.error.causeMessage.text));
                }

                Logging.PelnetiaLogger.LogTrace("Removing initiator from Igroup-successful");

                return response;
            }
            catch (SMCoreContracts.PelnetiaException ex)
            {
                response.Result = ex;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            catch (Exception ex)
            {
                var exp = new SMCoreContracts.PelnetiaException("Failed to add initiators to IGroup", ex);
                response.Result = exp;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            finally
            {
                Logging.PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Renames a group with a PUT to the rename action, sending the current and new names in
        /// the body.
        /// </summary>
        public SMCoreContracts.RenameIgroupResponse RenameIgroup(SMCoreContracts.RenameIgroupRequest request)  
        {  
            SMCoreContracts.RenameIgroupResponse response = null;  
            try  
            {  
                Logging.PelnetiaLogger.LogBeginFunction();  
                response = new SMCoreContracts.RenameIgroupResponse();  
                response.Result.SDError = 0;

                #region Validations  
                // Old name, new name and array address are all required.
                if (request == null || String.IsNullOrEmpty(request.IgroupName) || String.IsNullOrEmpty(request.StorageSystem) || String.IsNullOrEmpty(request.NewIgroupName) )  
                {  
                    var exp = new SMCoreContracts.PelnetiaException("Invalid input specified for rename IGroup", SnapDrive.Resources.SDResources.CIFSSERV_PLEASEVERI_232);  
                    Logging.PelnetiaLogger.LogError(exp);  
                    throw exp;  
                }
                #endregion

                var URL = FlashRayHelper.ConstructURL("https://{0}/webmapi/igroups/action/rename", request.StorageSystem);   

                var igroupRenameInputType = new SMCoreContracts.iGroupRenameInputType();  
                igroupRenameInputType.name = request.IgroupName;
                igroupRenameInputType.newname = request.NewIgroupName;

                string igroupRenameInputTypeJson = Infrastructure.JavaScriptSerializerHelper.GetMapiRequest(igroupRenameInputType);  

                var mapiResponse = FlashRayHelper.HttpPut(URL, igroupRenameInputTypeJson);  

                if (mapiResponse == null || mapiResponse.status == null)  
                {  
                    // Uses a resource string for the message instead of an inline text.
                    throw new SMCoreContracts.PelnetiaException(SnapDrive.Resources.SDResources.FAILED_TO_RENAME_IGROUP);  
                }  

                if (mapiResponse.status.statusCode == SMCoreContracts.replyCode.REJECTED ||  
                    mapiResponse.status.statusCode == SMCoreContracts.replyCode.FAILURE)  
                {  
                    throw new SMCoreContracts.PelnetiaException(String.Format("Failed to rename Igroup on FlashRay. Error: {0}. Details: {1}", mapiResponse.error.errorMessage.text, mapiResponse.error.causeMessage.text));  
                }  

                Logging.PelnetiaLogger.LogTrace("Rename of IGroup successful");  

                return response; 
            }  
            catch (SMCoreContracts.PelnetiaException ex)  
            {  
                response.Result = ex;  
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;  
            }  
            catch (Exception ex)  
            {
                // Non-PelnetiaException failures are logged here. Only the error code is set on Result
                // in this path.
                Logging.PelnetiaLogger.LogCriticalError(ex);
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;  
            }  
            finally  
            {  
                Logging.PelnetiaLogger.LogEndFunction();  
            }  

            return response;  
        }

        /// <summary>
        /// Deletes a group by name with an HTTP DELETE on the group's own URL.
        /// </summary>
        public SMCoreContracts.RemoveIgroupResponse RemoveIgroup(SMCoreContracts.RemoveIgroupRequest request)
        {
            SMCoreContracts.RemoveIgroupResponse response = null;
            try
            {
                Logging.PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.RemoveIgroupResponse();
                response.Result.SDError = 0;

                #region Validations
                if (request == null || String.IsNullOrEmpty(request.IgroupName) || String.IsNullOrEmpty(request.StorageSystem))
                {
                    var exp = new SMCoreContracts.PelnetiaException("Invalid input specified for remove IGroup", SnapDrive.Resources.SDResources.CIFSSERV_PLEASEVERI_232);
                    Logging.PelnetiaLogger.LogError(exp);
                    throw exp;
                }
                #endregion

                var URL = FlashRayHelper.ConstructURL("https://{0}/webmapi/igroups", request.StorageSystem);

                // e.g. IgroupName "g1" gives .../webmapi/igroups/g1, the same form GetIgroup uses
                // for a named lookup.
                URL = URL + String.Format("/{0}", request.IgroupName);

                var mapiResponse = FlashRayHelper.HttpDelete(URL);

                if (mapiResponse == null || mapiResponse.status == null)
                {
                    throw new SMCoreContracts.PelnetiaException(SnapDrive.Resources.SDResources.FAILED_TO_REMOVE_IGROUP);
                }

                if (mapiResponse.status.statusCode == SMCoreContracts.replyCode.REJECTED ||
                    mapiResponse.status.statusCode == SMCoreContracts.replyCode.FAILURE)
                {
                    // FAILED_TO_REMOVE_IGROUP_ERROR is a format string given the error text and
                    // the cause text as its two arguments.
                    throw new SMCoreContracts.PelnetiaException(String.Format(SnapDrive.Resources.SDResources.FAILED_TO_REMOVE_IGROUP_ERROR, mapiResponse.error.errorMessage.text, mapiResponse.error.causeMessage.text));
                }

                Logging.PelnetiaLogger.LogTrace("Remove of IGroup successful");

                return response;
            }
            catch (SMCoreContracts.PelnetiaException ex)
            {
                response.Result = ex;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            catch (Exception ex)
            {
                var exp = new SMCoreContracts.PelnetiaException("Failed to remove IGroup", ex);
                response.Result = exp;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            finally
            {
                Logging.PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Logs and returns a new response without sending any request to the array.
        /// </summary>
        public SMCoreContracts.BindIgroupToPortSetResponse BindIgroupToPortset(SMCoreContracts.BindIgroupToPortSetRequest request)
        {
            SMCoreContracts.BindIgroupToPortSetResponse response = null;
            try
            {
                Logging.PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.BindIgroupToPortSetResponse();

                return response;
            }
            catch (SMCoreContracts.PelnetiaException ex)
            {
                response.Result = ex;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            catch (Exception ex)
            {
                var exp = new SMCoreContracts.PelnetiaException("Failed to bind Igroup to portset", ex);
                response.Result = exp;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            finally
            {
                Logging.PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Like BindIgroupToPortset, returns a new response without sending any request to the
        /// array.
        /// </summary>
        public SMCoreContracts.UnBindIgroupFromPortSetResponse UnBindIgroupFromPortset(SMCoreContracts.UnBindIgroupFromPortSetRequest request)
        {
            SMCoreContracts.UnBindIgroupFromPortSetResponse response = null;
            try
            {
                Logging.PelnetiaLogger.LogBeginFunction();
                response = new SMCoreContracts.UnBindIgroupFromPortSetResponse();

                return response;
            }
            catch (SMCoreContracts.PelnetiaException ex)
            {
                response.Result = ex;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            catch (Exception ex)
            {
                var exp = new SMCoreContracts.PelnetiaException("Failed to unbind Igroup from portset", ex);
                response.Result = exp;
                response.Result.SDError = (int)SMCoreContracts.SdErrors.SDU_ERROR_PELNETIA_ERROR;
            }
            finally
            {
                Logging.PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// Returns the Lun Mapping Information using the Igroup provided.
        /// </summary>
        /// <param name="request"> Igroup request </param>
        /// <param name="lunIgroups"> Get an igroup for LUN</param>
        /// <returns> LUN Mapping Information </returns>
        private SMCoreContracts.GetLunMappingInfoResponse GetLunMapping(SMCoreContracts.GetIgroupRequest request, out List<string> lunIgroups)
        {
            // Assigned before any call, as an out parameter must be, so it always holds a list
            // when the method returns.
            lunIgroups = new List<string>();

            SMCoreContracts.GetLunMappingInfoResponse response = null;

            // Create request object
            var lunMappingInfoRequest = new SMCoreContracts.GetLunMappingInfoRequest(request.StorageSystem);
            // The mapping query holds exactly one path, the LUN named in the GetIgroup request.
            lunMappingInfoRequest.Path = new List<string>();
            lunMappingInfoRequest.Path.Add(request.Lun);

            // Send request to get LUN mapping.
            response = StorageServiceProviderFactory.GetLunManagementManager(request.StorageSystem).GetLunMappingInfo(lunMappingInfoRequest);

            // ERROR checks
            if (response.LunMappingInfo == null || response.Result.SDError != 0)
            {
                // A missing mapping list and a nonzero SDError from the LUN provider both become
                // this exception, so GetIgroup learns of either as a throw.
                var exp = new SMCoreContracts.PelnetiaException("Did not find Lun", SnapDrive.Resources.SDResources.CIFSSERV_PLEASEVERI_232);
                Logging.PelnetiaLogger.LogError(exp);
                throw exp;
            }

            // One name is added per mapping entry; entries naming the same group add it more than
            // once.
            lunIgroups.AddRange(response.LunMappingInfo.Select(lmi => lmi.InitiatorGroup));
            return response;
        }
    }
}

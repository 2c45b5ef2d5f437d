/*
 * Works out which initiator group a storage request should map to on a storage system, creating
 * the group and adding host initiators when no suitable one exists. IdentifyIgroup picks among
 * several paths depending on whether an initiator login check is requested and on what the SAN
 * mount settings supply. The paths use the group manager from the storage service factory, and the
 * private CreateiGroup and AddInitiatorToiGroup send the create and add calls, carrying over the
 * job and user context of the incoming request. IdentifyIgroup writes the chosen group name,
 * protocol and OS type back into the request's SanMountInfo, so callers see those changes.
 * ValidateRequest is a separate check on add-initiator requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using SnapDrive.HostUtilities;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class IGroupHelper
    {
        /// <summary>
        /// Throws PelnetiaException when the request is null, has no name or has no initiators; remote
        /// validation runs only when ValidateInitiators is set.
        /// </summary>
        public static void ValidateRequest(AddInitiatorToIgroupRequest request)
        {
            if (request == null || string.IsNullOrEmpty(request.Name) || request.Initiators == null || request.Initiators.Count <= 0)
            {
                var e = new PelnetiaException(SDResources.INVALID_INITIATOR_IGROUP, SDResources.CIFSSERV_PLEASEVERI_232);
                PelnetiaLogger.LogError(e);
                throw e;
            }

            // Both failure paths throw the same resource messages, so an empty request and a
            // failed remote check cannot be told apart by the exception text.
            if (request.ValidateInitiators)
            {
                bool istrValidated = GeneralUtilities.ValidateInitiatorsOnRemoteHost(request.Initiators, GeneralUtilities.InitiatorValidationType.hostvalidation, ".");
                if (!istrValidated)
                {
                    var e = new PelnetiaException(SDResources.INVALID_INITIATOR_IGROUP, SDResources.CIFSSERV_PLEASEVERI_232);
                    PelnetiaLogger.LogError(e);
                    throw e;
                }
            }
        }
        /// <summary>
        /// Identifies the igroup for an Mgmt or LUN request
        /// </summary>
        /// <param name="identifyIgroupRequest"></param>
        /// <returns></returns>
        public static string IdentifyIgroup(IdentifyIgroupRequest identifyIgroupRequest)
        {
            // Returns the group name, or null only when the primary LUN fallback cannot read
            // mapping info. Every other failure ends in a logged and rethrown exception.
            try
            {
                PelnetiaLogger.LogBeginFunction();
                string igroup = string.Empty;
                // The group manager is resolved once for the target storage system and shared by
                // every branch below, including the create and add calls.
                var igroupManager = StorageServiceProviderFactory.GetIgroupManager(identifyIgroupRequest.StorageSystemName);
                // CASE 1 - SANMountInfo is not null
                if (identifyIgroupRequest.SanMountInfo != null && identifyIgroupRequest.SanMountInfo.CheckInitiatorSession)
                {
                    PelnetiaLogger.LogTrace("Check initiator session flag enabled.");

                    // The login check needs initiators to test, so an empty or missing list fails
                    // at once, before any storage call is made.
                    if (identifyIgroupRequest.SanMountInfo.InitiatorList == null || identifyIgroupRequest.SanMountInfo.InitiatorList.Count == 0)
                    {
                        PelnetiaLogger.LogError(SDResources.INITIATORS_NOT_SUPPLIED);
                        throw new PelnetiaException(SDResources.INITIATORS_NOT_SUPPLIED);
                    }

                    var lunManagement = StorageServiceProviderFactory.GetLunManagementManager(identifyIgroupRequest.StorageSystemName);
                    var loggedInInitiatorPerTarget = new List<string>();
                    foreach (string initiatorName in identifyIgroupRequest.SanMountInfo.InitiatorList)
                    {
                        var loginStatusRequest = new GetLUNInitiatorLoggedInRequest();
                        loginStatusRequest.StorageSystem = identifyIgroupRequest.StorageSystemName;
                        loginStatusRequest.Initiator = initiatorName;
                        var loginStatus = lunManagement.GetLUNInitiatorLoggedIn(loginStatusRequest);

                        // A failed login lookup is only logged, and the loop goes on to the next
                        // initiator instead of aborting.
                        if (loginStatus == null || loginStatus.Result == null || loginStatus.Result.SDError != (int)(OntapErrors.SUCCESS))
                        {
                            PelnetiaLogger.LogError("Failed to check initiator login status.");
                        }
                        else if (!loginStatus.IsLoggedIn.HasValue || loginStatus.IsLoggedIn.HasValue && loginStatus.IsLoggedIn.HasValue && !loginStatus.IsLoggedIn.Value)
                        {
                            var message = string.Format("Initiator '{0}' is not logged in on '{1}'",
                                initiatorName, identifyIgroupRequest.StorageSystemName);
                            PelnetiaLogger.LogTrace(message);
                        }
                        else
                        {
                            // The loop stops at the first logged-in initiator, so the list holds
                            // at most one entry. For the list {A, B, C} with A logged out and B
                            // logged in, the result is [B], and C is never checked.
                            loggedInInitiatorPerTarget.Add(initiatorName);
                            break;
                        }
                    }
                    if (loggedInInitiatorPerTarget.Count <= 0)
                    {
                        const string message = "None of the host initiators are logged into the controller. Resolution: Please make sure the supplied inititators are logged in.";
                        PelnetiaLogger.LogError(message);
                        throw new PelnetiaException(message);
                    }
                    // The lookup asks for groups by the single logged-in initiator. The loop below
                    // then keeps only groups whose members all belong to the host's full initiator
                    // list.
                    GetIgroupRequest getIgroupRequest = new GetIgroupRequest() { Initiators = loggedInInitiatorPerTarget };
                    getIgroupRequest.StorageSystem = identifyIgroupRequest.StorageSystemName;
                    GetIgroupResponse getIgroupResponse = igroupManager.GetIgroup(getIgroupRequest);
                    bool createNewIgroup = false;
                    // A failed or empty lookup leaves igroup empty, which leads to creating a new
                    // group below.
                    if (getIgroupResponse.Igroups != null && getIgroupResponse.Result.SDError == (int)OntapErrors.SUCCESS &&
                        getIgroupResponse.Igroups.Count > 0)
                    {
                        foreach (var igroupEntry in getIgroupResponse.Igroups)
                        {
                            // A group is accepted only when every initiator in it is in the host's
                            // list. For example, a group holding {A, B} matches a host list {A, B,
                            // C}, but a group holding {A, X} does not. This comparison ignores
                            // case.
                            if (igroupEntry.Initiators.Except(identifyIgroupRequest.SanMountInfo.InitiatorList, StringComparer.InvariantCultureIgnoreCase).Count() <= 0)
                            {
                                igroup = igroupEntry.InitiatorGroupName;
                                break;
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(igroup))
                    {
                        createNewIgroup = true;
                    }

                    if (createNewIgroup)
                    {
                        PelnetiaLogger.LogTrace("No Igroup exists with the initiators specified");
                        // A new GUID is used with its hyphens turned into underscores, so each
                        // call in this path that finds no match creates a distinct group name.
                        var uniqueIgroupIdentifier = Guid.NewGuid().ToString().Replace("-","_");
                        identifyIgroupRequest.SanMountInfo.Igroup = string.Format("snapdrive_{0}_igroup", uniqueIgroupIdentifier);
                        
                        if (!identifyIgroupRequest.SanMountInfo.IgroupProtocol.HasValue)
                        {
                            PelnetiaLogger.LogTrace("Defaulting igroup protocol = mixed");
                            identifyIgroupRequest.SanMountInfo.IgroupProtocol = IgroupProtocolEnum.mixed;
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(string.Format("Igroup protocol specified: {0}",
                                identifyIgroupRequest.SanMountInfo.IgroupProtocol));
                        }
                        if (!identifyIgroupRequest.SanMountInfo.IgroupOSType.HasValue)
                        {
                            PelnetiaLogger.LogTrace("Defaulting igroup os type = hyperv");
                            identifyIgroupRequest.SanMountInfo.IgroupOSType = IgroupOSTypeEnum.hyper_v;
                        }
                        else
                        {
                            PelnetiaLogger.LogTrace(string.Format("Igroup os type specified: {0}",
                                identifyIgroupRequest.SanMountInfo.IgroupOSType));
                        }
                        PelnetiaLogger.LogTrace(string.Format("Creating a default igroup: {0}", identifyIgroupRequest.SanMountInfo.Igroup));
                        // CreateiGroup reads the name, protocol and OS type just written into
                        // SanMountInfo, so these assignments must come before the call.
                        CreateiGroup(identifyIgroupRequest.SanMountInfo, igroupManager, identifyIgroupRequest.StorageSystemName, identifyIgroupRequest);
                        igroup = identifyIgroupRequest.SanMountInfo.Igroup;
                        PelnetiaLogger.LogTrace("Adding initiators to Igroup");
                        // Only the logged-in initiator found above is added to the new group, not
                        // the whole host list.
                        AddInitiatorToiGroup(igroupManager, identifyIgroupRequest.SanMountInfo.Igroup, loggedInInitiatorPerTarget, identifyIgroupRequest.StorageSystemName, identifyIgroupRequest);
                    }
                }
                else // --------------------------------------------------------------- CASE 2 - initiator session check not requested
                {
                    PelnetiaLogger.LogTrace("Check initiator session flag not set; initiator log in status will not be checked.");
                    // This fallback runs when there is no SanMountInfo, or when it names no group
                    // and lists no initiators. The group is then taken from the primary LUN's
                    // existing mapping.
                    if (identifyIgroupRequest.SanMountInfo == null || (string.IsNullOrEmpty(identifyIgroupRequest.SanMountInfo.Igroup) && (identifyIgroupRequest.SanMountInfo.InitiatorList == null || identifyIgroupRequest.SanMountInfo.InitiatorList.Count == 0)))
                    {
                        PelnetiaLogger.LogInfo(string.Format("{0}, defaulting to the igroup from the primary lun.", SDResources.INVALID_SAN_MOUNT));
                        var getMappingInfoRequest = new GetLunMappingInfoRequest(identifyIgroupRequest);
                        getMappingInfoRequest.Path = new List<string>() { identifyIgroupRequest.PrimaryLunPath };
                        getMappingInfoRequest.StorageSystem = identifyIgroupRequest.StorageSystemName;
                        // This branch uses the request's own LunManager rather than the factory,
                        // so PrimaryLunPath and LunManager must be set for it to work.
                        var getMappingInfoResponse = identifyIgroupRequest.LunManager.GetLunMappingInfo(getMappingInfoRequest);
                        if (getMappingInfoResponse.Result.SDError != (int)OntapErrors.SUCCESS ||
                            getMappingInfoResponse.LunMappingInfo == null || getMappingInfoResponse.LunMappingInfo.Count <= 0)
                        {
                            PelnetiaLogger.LogError(getMappingInfoResponse.Result.Message);
                            // Here a failure returns null instead of throwing, so callers must
                            // handle a null group name.
                            return null;
                        }
                        // If the LUN is mapped to several groups, the first mapping entry decides
                        // the result.
                        igroup = getMappingInfoResponse.LunMappingInfo.First().InitiatorGroup;
                    }
                    else if (identifyIgroupRequest.SanMountInfo != null) // --------------------------------------------------- CASE 2.2 - SANMountInfo is not null
                    {
                        PelnetiaLogger.LogTrace("SANMountInfo specified");
                        if (!string.IsNullOrEmpty(identifyIgroupRequest.SanMountInfo.Igroup))
                        {
                            PelnetiaLogger.LogTrace(string.Format("Igroup specified: {0}", identifyIgroupRequest.SanMountInfo.Igroup));
                            GetIgroupRequest getIgroupRequest = new GetIgroupRequest(identifyIgroupRequest);
                            getIgroupRequest.IgroupNames = new List<string>() { identifyIgroupRequest.SanMountInfo.Igroup };
                            getIgroupRequest.StorageSystem = identifyIgroupRequest.StorageSystemName;
                            GetIgroupResponse getIgroupResponse = igroupManager.GetIgroup(getIgroupRequest);
                            // A failed lookup is treated the same as a missing group, so the code
                            // goes on to create it under the requested name.
                            if (getIgroupResponse.Result.SDError != (int)OntapErrors.SUCCESS || getIgroupResponse.Igroups == null || getIgroupResponse.Igroups.Count < 1)
                            {
                                PelnetiaLogger.LogTrace("Igroup does not exist");
                                // A group can only be created here together with initiators to put
                                // in it, so a missing list is an error.
                                if (identifyIgroupRequest.SanMountInfo.InitiatorList == null || identifyIgroupRequest.SanMountInfo.InitiatorList.Count <= 0)
                                {
                                    PelnetiaLogger.LogError(SDResources.INITIATORS_NOT_SUPPLIED);
                                    throw new PelnetiaException(SDResources.INITIATORS_NOT_SUPPLIED);
                                }
                                PelnetiaLogger.LogTrace("Creating Igroup");
                                CreateiGroup(identifyIgroupRequest.SanMountInfo, igroupManager, identifyIgroupRequest.StorageSystemName, identifyIgroupRequest);
                                PelnetiaLogger.LogTrace("Adding initiators to Igroup");
                                AddInitiatorToiGroup(igroupManager, identifyIgroupRequest.SanMountInfo.Igroup, identifyIgroupRequest.SanMountInfo.InitiatorList, identifyIgroupRequest.StorageSystemName, identifyIgroupRequest);
                            }
                            else { PelnetiaLogger.LogTrace("Igroup pre-exists"); }
                            // The requested name is returned whether the group already existed or
                            // was just created. When it already existed, no initiators are added.
                            igroup = identifyIgroupRequest.SanMountInfo.Igroup;
                        }
                        else if (identifyIgroupRequest.SanMountInfo.InitiatorList != null && identifyIgroupRequest.SanMountInfo.InitiatorList.Count > 0)
                        {
                            PelnetiaLogger.LogTrace(string.Format("Only initiators specified - {0}", string.Join(",", identifyIgroupRequest.SanMountInfo.InitiatorList)));

                            var addInitiatorToiGroup = true;
                            GetIgroupRequest getIgroupRequest = new GetIgroupRequest();
                            getIgroupRequest.Initiators = identifyIgroupRequest.SanMountInfo.InitiatorList;
                            getIgroupRequest.StorageSystem = identifyIgroupRequest.StorageSystemName;
                            GetIgroupResponse getIgroupResponse = igroupManager.GetIgroup(getIgroupRequest);
                            if (getIgroupResponse.Result.SDError != (int)OntapErrors.SUCCESS || getIgroupResponse.Igroups == null || getIgroupResponse.Igroups.Count < 1)
                            {
                                PelnetiaLogger.LogTrace("No Igroup exists with the initiators specified");
                                // The name comes from the host's machine name, so repeated runs on
                                // the same host reuse the same name. CreateiGroup accepts an
                                // "already exists" reply.
                                identifyIgroupRequest.SanMountInfo.Igroup = string.Format("snapdrive_{0}_igroup", Environment.MachineName);

                                if (!identifyIgroupRequest.SanMountInfo.IgroupProtocol.HasValue)
                                {
                                    PelnetiaLogger.LogTrace("Defaulting igroup protocol = mixed");
                                    identifyIgroupRequest.SanMountInfo.IgroupProtocol = IgroupProtocolEnum.mixed;
                                }
                                else { PelnetiaLogger.LogTrace(string.Format("Igroup protocol specified: {0}", identifyIgroupRequest.SanMountInfo.IgroupProtocol)); }
                                if (!identifyIgroupRequest.SanMountInfo.IgroupOSType.HasValue)
                                {
                                    PelnetiaLogger.LogTrace("Defaulting igroup os type = hyperv");
                                    identifyIgroupRequest.SanMountInfo.IgroupOSType = IgroupOSTypeEnum.hyper_v;
                                }
                                else { PelnetiaLogger.LogTrace(string.Format("Igroup os type specified: {0}", identifyIgroupRequest.SanMountInfo.IgroupOSType)); }
                                CreateiGroup(identifyIgroupRequest.SanMountInfo, igroupManager, identifyIgroupRequest.StorageSystemName, identifyIgroupRequest);

                                igroup = identifyIgroupRequest.SanMountInfo.Igroup;
                            }
                            else
                            {
                                // When several groups hold these initiators, the first one
                                // returned is used.
                                igroup = getIgroupResponse.Igroups.FirstOrDefault().InitiatorGroupName;
                                PelnetiaLogger.LogTrace(string.Format("Igroup found with initiators specified {0}", string.IsNullOrEmpty(igroup) ? string.Empty : igroup));
                                var initiators = getIgroupResponse.Igroups.FirstOrDefault().Initiators;

                                // Any overlap is enough to skip the add. For a group {A} and a
                                // host list {A, B}, A is found, so B is not added to the group.
                                if (initiators.Intersect(identifyIgroupRequest.SanMountInfo.InitiatorList, StringComparer.InvariantCultureIgnoreCase).Any())
                                {
                                    PelnetiaLogger.LogTrace(string.Format("Host Initiator(s) for host {0} are already present in the iGroup {1}", Environment.MachineName, igroup));
                                    addInitiatorToiGroup = false;
                                }
                            }
                            // For a newly created group the flag is still true here, so the whole
                            // host initiator list is added to it.
                            if (addInitiatorToiGroup)
                            {
                                PelnetiaLogger.LogTrace("addInitiatorToiGroup=true");
                                AddInitiatorToiGroup(igroupManager, igroup, identifyIgroupRequest.SanMountInfo.InitiatorList, identifyIgroupRequest.StorageSystemName, identifyIgroupRequest);
                            }
                        }
                    }
                }
                PelnetiaLogger.LogTrace(string.Format("iGroup = '{0}'", igroup));
                return igroup;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, and the finally block still logs the end
                // of the function on every path.
                PelnetiaLogger.LogError(ex.Message);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Create igroup
        /// </summary>
        /// <param name="sanMountInfo"></param>
        /// <param name="igroupManager"></param>
        private static void CreateiGroup(SANMountInfo sanMountInfo, IgroupManagement igroupManager, string StorageSystemName, SmRequestBase smRequestBase = null)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(string.Format("Creating igroup = '{0}'", sanMountInfo.Igroup));
                // The group name comes from sanMountInfo.Igroup, so callers set it before calling.
                CreateIgroupRequest createIgroupRequest = new CreateIgroupRequest(sanMountInfo.Igroup);
                // The job and user operation context are copied only when a parent request is
                // passed in.
                if (smRequestBase != null)
                {
                    createIgroupRequest.Job = smRequestBase.Job;
                    createIgroupRequest.UserOperationContext = smRequestBase.UserOperationContext;
                }
                // These defaults are the same ones IdentifyIgroup applies, so a SANMountInfo left
                // without protocol or OS type still gets mixed and hyper_v.
                createIgroupRequest.Protocol = (sanMountInfo.IgroupProtocol ?? IgroupProtocolEnum.mixed).ToString();
                PelnetiaLogger.LogTrace(string.Format("createIgroupRequest.Protocol: {0}", createIgroupRequest.Protocol));
                createIgroupRequest.Type = (sanMountInfo.IgroupOSType ?? IgroupOSTypeEnum.hyper_v).ToString();
                PelnetiaLogger.LogTrace(string.Format("createIgroupRequest.Type: {0}", createIgroupRequest.Type));
                createIgroupRequest.StorageSystem = StorageSystemName;
                CreateIgroupResponse createIgroupResponse = igroupManager.CreateIgroup(createIgroupRequest);
                // Success, or a failure whose message says the group already exists, both count as
                // done. This makes creating the same name twice harmless.
                if (createIgroupResponse.Result.SDError != (int)OntapErrors.SUCCESS &&
                    !createIgroupResponse.Result.Message.Contains("Initiator group already exists"))
                {
                    PelnetiaLogger.LogError(createIgroupResponse.Result.Message);
                    throw new PelnetiaException(createIgroupResponse.Result.Message);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

        }

        /// <summary>
        /// Add initiators to the IGroup
        /// </summary>
        /// <param name="igroupManager"></param>
        /// <param name="igroupName"></param>
        /// <param name="initiators"></param>
        private static void AddInitiatorToiGroup(IgroupManagement igroupManager, string igroupName, List<string> initiators, string StorageSystemName, SmRequestBase smRequestBase = null)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                PelnetiaLogger.LogTrace(string.Format("Add following initiator(s) to igroup '{0}'", igroupName));
                PelnetiaLogger.LogTrace(string.Join(",", initiators));
                // The request is built with the group name, the initiators, the storage system and
                // a false flag. The parent's job context is copied onto it next.
                AddInitiatorToIgroupRequest addInitiatorToIgroupRequest = new AddInitiatorToIgroupRequest(igroupName, initiators, StorageSystemName, false);
                if (smRequestBase != null)
                {
                    addInitiatorToIgroupRequest.Job = smRequestBase.Job;
                    addInitiatorToIgroupRequest.UserOperationContext = smRequestBase.UserOperationContext;
                }
                AddInitiatorToIgroupResponse addInitiatorToIgroupResponse = igroupManager.AddInitiatorToIgroup(addInitiatorToIgroupRequest);
                // A result code of 1000 is accepted as well as SUCCESS. Any other code throws with
                // the storage system's message.
                if (addInitiatorToIgroupResponse.Result.SDError != (int)OntapErrors.SUCCESS &&
                    addInitiatorToIgroupResponse.Result.SDError != 1000)
                {
                    PelnetiaLogger.LogError(addInitiatorToIgroupResponse.Result.Message);
                    throw new PelnetiaException(addInitiatorToIgroupResponse.Result.Message);
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}

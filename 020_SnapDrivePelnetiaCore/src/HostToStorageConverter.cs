/*
 * Maps host resources of type SDSMBShare, SDFileSystem or SDNASDir to storage object graphs and
 * answers file-system discovery requests. GetStorageFootprint initializes the cache, validates the
 * resource list, picks a converter from HostToStorageConverterFactory and returns its result.
 * SDDiscoveryFileSystemListInfo checks that the request paths are UNC paths, resolves them to
 * shares, gets their footprint and hands it to DiscoveryHelper to build the response. Discovery
 * failures come back as a response, while GetStorageFootprint throws. IsFootprintValid separately
 * checks the first entry of a footprint.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core
{
    public static class HostToStorageConverter
    {
        /// <summary>
        /// GetStorageFootprint calls this on every non-null request, so CacheHelper.Initialize runs
        /// before every conversion.
        /// </summary>
        public static void Initialize()
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                CacheHelper.Initialize();
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Returns null for a null input or when no converter is found; any failure is logged with
        /// the resource list and rethrown wrapped in PelnetiaException.
        /// </summary>
        public static Dictionary<SDStorageResource, SDStorageObjectGraph> GetStorageFootprint(IEnumerable<SDStorageResource> hostResources, bool getDetailedInfo = false, bool getFlexCloneLevel = false)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                if (hostResources == null)
                {
                    return null;
                }

                Initialize();
                // Types are compared by their lowercased names; a list holding one SDSMBShare and
                // one SDFileSystem forms two groups and is rejected.
                var resourceType = hostResources.Select(resource => resource.ResourceType.ToString().ToLower())
                    .GroupBy(resource => resource, resource => resource);
                if (resourceType != null && resourceType.Count() > 1)
                    throw new PelnetiaException(string.Format(SDResources.HOSTTOST_FOUNDMULTI_375));

                // Only SDSMBShare, SDFileSystem and SDNASDir pass; any other type, SDDirectory
                // included, is refused here.
                if (hostResources.Select(resource => resource).Where(resource => resource.ResourceType != ResourceType.SDSMBShare && resource.ResourceType != ResourceType.SDFileSystem && resource.ResourceType != ResourceType.SDNASDir).Count() != 0)
                {
                    throw new PelnetiaException(SDResources.HOSTTOST_CURRENTVER_376);

                }

                // Duplicates are found by exact, case-sensitive grouping, so "\\srv\data" and
                // "\\srv\DATA" count as distinct, while two "\\srv\data" entries raise an error.
                var resourceNames = hostResources.Select(resource => resource.ResourceName).GroupBy(resource => resource, resource => resource);
                if (resourceNames != null)
                    if (resourceNames.Select(group => group).Where(group => group.Count() != 1).Count() != 0)
                        throw new PelnetiaException(string.Format(SDResources.HOSTTOST_DUPLICATER_377));

                // Null and empty names are both rejected, but this runs after the duplicate check,
                // so two empty names are reported as duplicates first.
                if (hostResources.Select(resource => resource).Where(resource => string.IsNullOrEmpty(resource.ResourceName)).Count() != 0)
                    throw new PelnetiaException(SDResources.HOSTTOST_RESOURCESW_378);

                // The factory chooses by the first resource's type only, which the single-type
                // check above makes representative of the whole list.
                var hostToStorageConverter = HostToStorageConverterFactory.GetConverter(hostResources);
                if (hostToStorageConverter == null)
                {
                    PelnetiaLogger.LogError("Could not find host to storage converter");
                    return null;
                }

                return hostToStorageConverter.Convert(hostResources, getDetailedInfo, getFlexCloneLevel);
            }
            catch (Exception ex)
            {
                // Every host resource is listed in the message, so the failing input can be read
                // from both the event and the log.
                var resourceItems = new StringBuilder();
                resourceItems.Append("HostResources =>");
                if (hostResources != null)
                {
                    foreach (SDStorageResource resource in hostResources)
                        resourceItems.AppendFormat(SDResources.HOSTTOST_RNRESOURCE_379, resource.ToString());
                }
                else
                {
                    resourceItems.Append(SDResources.HOSTTOST_EMPTYCOLLE_380);
                }
                PelnetiaLogger.LogEvent(EventLogEntryType.Error, 2, 3221488145, new string[] { "-1", resourceItems.ToString() });
                PelnetiaLogger.LogError(String.Format("Caught an exception while processing host resources : {0}", resourceItems.ToString()), ex);
                // Even PelnetiaExceptions are wrapped again, so callers always see an PelnetiaException.
                throw new PelnetiaException(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Invalid input returns InvalidInput, an empty footprint returns NotFound, and exceptions
        /// become a response through DiscoveryHelper.GenerateErrorResponse. Only a non-empty
        /// footprint reaches GenerateResponse, and the response is preset to Success for that path.
        /// </summary>
        public static SDDiscoveryFileSystemListInfoResponse SDDiscoveryFileSystemListInfo(SDDiscoveryFileSystemListInfoRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            var response = new SDDiscoveryFileSystemListInfoResponse();
            response.Message = new SMCoreContracts.SDMessage();
            response.Message.SDError = (int)SMCoreContracts.SDError.Success;

            try
            {
                if ((request == null) ||
                    (request.FileSystemNames == null) ||
                    (request.FileSystemNames.Count() <= 0))
                {
                    PelnetiaLogger.LogError("Error: Invalid input specified for SDDiscoveryFileSystemListInfo request");
                    response.Message.Message = SDResources.HOSTTOST_ERRORINVAL_381;
                    response.Message.SDError = (int)SMCoreContracts.SDError.InvalidInput;
                    return response;
                }

                // Every name must pass the UNC check before any share lookup is made.
                var valid = CifsShareUtils.CheckIfUncPaths(request.FileSystemNames);
                if (!valid)
                {
                    PelnetiaLogger.LogError("Error: Invalid input specified for SDDiscoveryFileSystemListInfo request");
                    response.Message.Message = SDResources.HOSTTOST_ERRORINVAL_381;
                    response.Message.SDError = (int)SMCoreContracts.SDError.InvalidInput;
                    return response;
                }

                PelnetiaLogger.LogTrace("Getting shares ..");
                var shares = CifsShareUtils.GetShares(request.FileSystemNames);
                PelnetiaLogger.LogTrace("Getting storage footprint ..");
                var storageFootPrint = GetStorageFootprint(shares);
                if ((storageFootPrint == null) || (storageFootPrint.Count <= 0))
                {
                    PelnetiaLogger.LogError("Error: Storage layout could not be determined for the specified paths");
                    response.Message.Message = SDResources.HOSTTOST_ERRORSTORA_382;
                    response.Message.SDError = (int)SMCoreContracts.SDError.NotFound;
                    return response;
                }

                PelnetiaLogger.LogTrace("Generating response");
                // The original request names, not the resolved shares, are passed on, so each
                // response entry is named after the path as the caller gave it.
                response = DiscoveryHelper.GenerateResponse(storageFootPrint, request.FileSystemNames);
            }
            catch (Exception ex)
            {
                response = DiscoveryHelper.GenerateErrorResponse(ex);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        /// <summary>
        /// Only the first entry is inspected. A footprint whose first entry has a non-null key and
        /// a graph with at least one element returns true even if later entries are null. A null or
        /// empty dictionary returns false.
        /// </summary>
        public static bool IsFootprintValid(Dictionary<SDStorageResource, SDStorageObjectGraph> storageFootPrint)
        {
            if ((storageFootPrint != null) &&
                (storageFootPrint.Count >= 1) &&
                ((storageFootPrint.First().Key) != null) &&
                ((storageFootPrint.First().Value) != null) &&
                (storageFootPrint.First().Value.Graph != null) &&
                (storageFootPrint.First().Value.Graph.Count() >= 1))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

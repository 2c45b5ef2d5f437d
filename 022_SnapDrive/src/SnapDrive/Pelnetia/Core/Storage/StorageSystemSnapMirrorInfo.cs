/*
 * Holds SnapMirror relationships grouped by storage system, and filters them by volume name or by
 * vserver. StorageSystemSnapMirrorInfo pairs one storage system id with its relationship list and
 * picks out entries whose source or destination volume matches. StorageSystemSnapMirrorInfoList
 * holds several such groups. It resolves a storage system name to a vserver through the vserver
 * management service, then matches relationships by vserver. Apart from the unfiltered case, which
 * returns the list object itself, results are new lists or new groups. Every public method wraps
 * its work in begin and end log calls inside try/finally, so the end call also runs on early
 * returns and exceptions.
 */
using System;
using System.Linq;
using System.Security.Policy;
using System.Collections.Generic;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using SnapDrive.Resources;




namespace SnapDrive.Pelnetia.Core.Storage
{
    /// <summary>
    /// One storage system's group of SnapMirror relationships, identified by StorageSystemId.
    /// </summary>
    public class StorageSystemSnapMirrorInfo
    {
        public SMCoreContracts.SDStorageSystemId StorageSystemId { get; set; }
        public List<SnapMirrorInfo> SnapMirrorList { get; set; }

        /// <summary>
        /// Starts with an empty list so callers can add entries without a null check;
        /// StorageSystemId stays null until it is assigned.
        /// </summary>
        public StorageSystemSnapMirrorInfo()
        {
            SnapMirrorList = new List<SnapMirrorInfo>();
        }
        /// <summary>
        /// Keeps a reference to the passed list rather than copying it, so later changes to that
        /// list show up here.
        /// </summary>
        public StorageSystemSnapMirrorInfo(SDStorageSystemId sdStorageSystemId, List<SnapMirrorInfo> snapMirrorList)
        {
            StorageSystemId = sdStorageSystemId;
            SnapMirrorList = snapMirrorList;
        }

        /// <summary>
        /// bSourceVolume chooses which side of each relationship is compared with the volume name,
        /// and the string comparison is exact and case-sensitive. Example: a relationship with
        /// source "vol1" and destination "vol1_mirror" matches volume "vol1" when bSourceVolume is
        /// true, but not when it is false.
        /// </summary>
        public List<SnapMirrorInfo> GetSnapMirrorVolume(StorageVolume volume, bool bSourceVolume)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                List<SnapMirrorInfo> snapMirrorListforVolume = new List<SnapMirrorInfo>();

                // A null or unnamed volume, or a null or empty relationship list, gives an empty
                // list rather than null.
                if (null == volume || string.IsNullOrEmpty(volume.StorageVolumeName)
                    || null == this.SnapMirrorList || this.SnapMirrorList.Count <= 0)
                {
                    return snapMirrorListforVolume;
                }

                foreach (var itrSnapMirrorInfo in this.SnapMirrorList)
                {
                    // Null entries in the relationship list are skipped instead of being
                    // dereferenced.
                    if (null != itrSnapMirrorInfo)
                    {
                        if (bSourceVolume)
                        {
                            if (itrSnapMirrorInfo.SourceVolume == volume.StorageVolumeName)
                            {
                                snapMirrorListforVolume.Add(itrSnapMirrorInfo);
                            }
                        }
                        else
                        {
                            if (itrSnapMirrorInfo.DestinationVolume == volume.StorageVolumeName)
                            {
                                snapMirrorListforVolume.Add(itrSnapMirrorInfo);
                            }
                        }
                    }
                }

                return snapMirrorListforVolume;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Matches only on the source side, so relationships where these volumes are destinations
        /// are left out. Output is ordered by volume, then by relationship order. A relationship is
        /// added once per matching volume entry, so volumes [A, A] and one relationship from A give
        /// two entries.
        /// </summary>
        public List<SnapMirrorInfo> GetSnapMirror(List<StorageVolume> volumes)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                List<SnapMirrorInfo> snapMirrorListforVolume = new List<SnapMirrorInfo>();

                // A null or empty volume list returns an empty list.
                if (null == volumes ||  volumes.Count <= 0)
                {
                    return snapMirrorListforVolume;
                }

                foreach (var volume in volumes)
                {
                    foreach (var snapMirror in this.SnapMirrorList)
                    {
                        if (null != snapMirror)
                        {
                            if (snapMirror.SourceVolume == volume.StorageVolumeName)
                            {
                                snapMirrorListforVolume.Add(snapMirror);
                            }
                        }
                    }
                }

                return snapMirrorListforVolume;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }


    /// <summary>
    /// A set of per-storage-system relationship groups, with queries that filter or flatten them
    /// across all systems.
    /// </summary>
    public class StorageSystemSnapMirrorInfoList
    {
        private const string VAULT_RELATIONSHIP = "vault";

        /// <summary>
        /// Set to an empty list by the constructor; the filtering overload throws if it is null or
        /// empty.
        /// </summary>
        public List<StorageSystemSnapMirrorInfo> StorageSystemSnapMirrorList { get; set; }

    
        /// <summary>
        /// Both filters default to empty. If both are empty, no filtering happens; otherwise a new
        /// list is built holding only the groups that have matches.
        /// </summary>
        public StorageSystemSnapMirrorInfoList  GetSnapMirrorInfo(string storageSystem = "", string volume = "", bool bSourceVolume = true)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                StorageSystemSnapMirrorInfoList snapMirrorInfoList = new StorageSystemSnapMirrorInfoList();

                // Having no groups at all is treated as an error here, even when no filter is
                // given. The parameterless overload returns an empty list in that case instead.
                if (null == this.StorageSystemSnapMirrorList || this.StorageSystemSnapMirrorList.Count() <= 0)
                {
                    PelnetiaLogger.LogError("No snapmirror relationships found");
                    throw new PelnetiaException(SDResources.NO_SNAPMIRROR_RELATIONSHIPS_FOUND);
                }

                // Returns this same instance rather than a copy, so changes the caller makes to
                // the result also change this object.
                if (string.IsNullOrEmpty(storageSystem) && string.IsNullOrEmpty(volume))
                {
                    PelnetiaLogger.LogTrace("No storagesystem and volume info has been provided");
                    return this;
                }
     
                // Only the first vserver entry in the response is used. A failed call, a
                // non-success result or a missing name all throw, unlike GetSnapMirrorsForVserver,
                // which falls back to the storage system name.
                GetVserverInfoRequest vserverInfoRequest = new GetVserverInfoRequest(storageSystem);
                GetVserverInfoResponse vserverInfoResponse = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(vserverInfoRequest);

                if (null == vserverInfoResponse || null == vserverInfoResponse.Result || vserverInfoResponse.Result.SDError != SDError.Success
                    || null == vserverInfoResponse.VserverInfo || vserverInfoResponse.VserverInfo.Count <= 0 || null == vserverInfoResponse.VserverInfo[0] 
                    || string.IsNullOrEmpty(vserverInfoResponse.VserverInfo[0].VserverName))
                {
                    throw new PelnetiaException(SDResources.COULD_NOT_DETERMINE_VSERVER_INFO);
                }
              
                PelnetiaLogger.LogTrace(string.Format("Vserver name : {0}", vserverInfoResponse.VserverInfo[0].VserverName));

                string vServerName = vserverInfoResponse.VserverInfo[0].VserverName;
                PelnetiaLogger.LogTrace(string.Format("this.StorageSystemSnapMirrorList: '{0}'", this.StorageSystemSnapMirrorList.Count()));
                foreach (var itrStorageSystemSnapMirrorInfo in this.StorageSystemSnapMirrorList)
                {
                    if (null != itrStorageSystemSnapMirrorInfo)
                    {
                        List<SnapMirrorInfo> listMirrors = new List<SnapMirrorInfo>();
                        PelnetiaLogger.LogTrace(string.Format("itrStorageSystemSnapMirrorInfo.SnapMirrorList: '{0}'", itrStorageSystemSnapMirrorInfo.SnapMirrorList.Count()));

                        foreach (var itrSnapMirrorInfo in itrStorageSystemSnapMirrorInfo.SnapMirrorList)
                        {
                            if (null != itrSnapMirrorInfo)
                            {
                                if (bSourceVolume)
                                {
                                    // Vserver names are compared case-insensitively by lowercasing
                                    // both sides, while volume names must match exactly. An empty
                                    // volume filter accepts every relationship on the vserver.
                                    if (itrSnapMirrorInfo.SourceVserver.ToLower() == vServerName.ToLower())
                                    {
                                        if (string.IsNullOrEmpty(volume) || itrSnapMirrorInfo.SourceVolume == volume)
                                        {
                                            PelnetiaLogger.LogTrace(string.Format("Add to listMirrors: SourceVserver '{0}', SourceVolume '{1}'", itrSnapMirrorInfo.SourceVserver, itrSnapMirrorInfo.SourceVolume));
                                            listMirrors.Add(itrSnapMirrorInfo);
                                        }
                                      }
                                }
                                else
                                {
                                    // Mirrors the source branch, but uses the destination vserver
                                    // and destination volume.
                                    if (itrSnapMirrorInfo.DestinationVserver.ToLower() == vServerName.ToLower())
                                    {
                                        if (string.IsNullOrEmpty(volume) || itrSnapMirrorInfo.DestinationVolume == volume)
                                        {
                                            PelnetiaLogger.LogTrace(string.Format("Add to listMirrors: DestinationVserver '{0}', DestinationVolume '{1}'", itrSnapMirrorInfo.DestinationVserver, itrSnapMirrorInfo.DestinationVolume));
                                            listMirrors.Add(itrSnapMirrorInfo);
                                        }
                                    }
                                }
                            }
                        }

                        // Groups with no matches are left out, so the result can hold an empty
                        // group list, but never a null one.
                        if (listMirrors.Count() > 0)
                        {
                            // The new group keeps the original storage system id, so each match
                            // stays tied to the system it was listed under.
                            StorageSystemSnapMirrorInfo sMirrorInfo = new StorageSystemSnapMirrorInfo(itrStorageSystemSnapMirrorInfo.StorageSystemId, listMirrors);
                            PelnetiaLogger.LogTrace(string.Format("Add to snapMirrorInfoList.StorageSystemSnapMirrorList: StorageSystem '{0}', listMirrors '{1}'", itrStorageSystemSnapMirrorInfo.StorageSystemId.Identity, listMirrors.Count()));
                            snapMirrorInfoList.StorageSystemSnapMirrorList.Add(sMirrorInfo);
                        }
                    }
                }

                return snapMirrorInfoList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }


        /// <summary>
        /// Splits every held relationship into those whose source vserver is the resolved vserver
        /// and those whose destination vserver is. A relationship with both ends on that vserver
        /// appears in both outputs. The out parameters are set only on normal completion.
        /// </summary>
        public void GetSnapMirrorsForVserver(string storageSystem, out StorageSystemSnapMirrorInfo sourceSnapMirrorInfo, out StorageSystemSnapMirrorInfo destinationSnapMirrorInfo)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                StorageSystemSnapMirrorInfo srcMirrorRelationships = new StorageSystemSnapMirrorInfo();
                StorageSystemSnapMirrorInfo dstMirrorRelationships = new StorageSystemSnapMirrorInfo();

                GetVserverInfoRequest vserverInfoRequest = new GetVserverInfoRequest(storageSystem);
                GetVserverInfoResponse vserverInfoResponse = StorageServiceProviderFactory.VserverManagementServiceProvider.GetVserverInfo(vserverInfoRequest);
                
                string vServer = string.Empty;
                // If the vserver lookup fails in any way, the storage system name itself is used
                // as the vserver name for the comparisons below, so no exception is thrown here.
                if  (null == vserverInfoResponse || null == vserverInfoResponse.Result || vserverInfoResponse.Result.SDError != SDError.Success
                    || null == vserverInfoResponse.VserverInfo || vserverInfoResponse.VserverInfo.Count <= 0 || null == vserverInfoResponse.VserverInfo[0]
                    || string.IsNullOrEmpty(vserverInfoResponse.VserverInfo[0].VserverName))
                {                    
                    PelnetiaLogger.LogTrace(string.Format("Error: Could not determine the vserver information"));
                    vServer = storageSystem;
                }
                else
                {
                    vServer = vserverInfoResponse.VserverInfo[0].VserverName;
                }
                
                PelnetiaLogger.LogTrace(string.Format("Vserver name : {0}", vServer));

                // A missing or invalid id only logs an error. Both outputs are still returned,
                // with StorageSystemId left null.
                var storageSystemId = StorageSystemManager.GetStorageSystemId(storageSystem);

                if (null == storageSystemId || !storageSystemId.IsValid)
                {
                    PelnetiaLogger.LogError(string.Format("Error: The credentials for Storagesystem is not configured"));
                }
                else
                {
                    PelnetiaLogger.LogTrace(string.Format("Storage system id: {0}", storageSystemId.Identity));
                    srcMirrorRelationships.StorageSystemId = storageSystemId;
                    dstMirrorRelationships.StorageSystemId = storageSystemId;
                }
                
                List<SnapMirrorInfo> sourceInfo = new List<SnapMirrorInfo>(); ;
                List<SnapMirrorInfo> destInfo = new List<SnapMirrorInfo>();

                // Groups that are null or have a null list are skipped. Matches from all groups
                // are merged into one source list and one destination list, so the per-system
                // grouping is lost.
                foreach(var snapMirrorInListList in StorageSystemSnapMirrorList)
                {
                    if(null != snapMirrorInListList && null != snapMirrorInListList.SnapMirrorList)
                    {
                        // Vserver comparison is case-insensitive, the same as in the filtering
                        // overload.
                        var sourceMirrorInfo = from mirror in snapMirrorInListList.SnapMirrorList where mirror.SourceVserver.ToLower() == vServer.ToLower() select mirror;
                        if(null != sourceMirrorInfo)
                        {
                            sourceInfo.AddRange(sourceMirrorInfo);
                        }
                    
                        var destMirrorInfo = from mirror in snapMirrorInListList.SnapMirrorList where mirror.DestinationVserver.ToLower() == vServer.ToLower() select mirror;
                        if (null != destMirrorInfo)
                        {
                            destInfo.AddRange(destMirrorInfo);
                        }
                    }
                }

                // The merged lists replace the empty lists created by the constructors.
                srcMirrorRelationships.SnapMirrorList = sourceInfo;
                dstMirrorRelationships.SnapMirrorList = destInfo;

                sourceSnapMirrorInfo = srcMirrorRelationships;
                destinationSnapMirrorInfo = dstMirrorRelationships;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Flattens every group's relationships into one list in group order, skipping null groups
        /// and null lists. A null group list gives an empty result rather than an exception.
        /// </summary>
        public List<SnapMirrorInfo> GetSnapMirrorInfo()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                List<SnapMirrorInfo> snapMirrorInfoList = new List<SnapMirrorInfo>();

                if (null == this.StorageSystemSnapMirrorList)
                {
                    return snapMirrorInfoList;
                }

                foreach (var itrStorageSystemSnapMirrorInfo in this.StorageSystemSnapMirrorList)
                {
                    if (null != itrStorageSystemSnapMirrorInfo && null != itrStorageSystemSnapMirrorInfo.SnapMirrorList)
                    {
                        snapMirrorInfoList.AddRange(itrStorageSystemSnapMirrorInfo.SnapMirrorList);
                    }
                }

                return snapMirrorInfoList;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Starts with an empty group list so that Add calls, as in the filtering overload's result
        /// object, need no null check.
        /// </summary>
        public StorageSystemSnapMirrorInfoList()
        {
            StorageSystemSnapMirrorList = new List<StorageSystemSnapMirrorInfo>();
        }
    }

}

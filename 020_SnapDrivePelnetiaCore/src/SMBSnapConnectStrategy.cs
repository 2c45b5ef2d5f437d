/*
 * Turns an SMB share that lives in a snapshot into a share on the cloned volume, and removes such
 * shares. UpdateCloneResource only describes the clone: it derives a new SDCIFSShare (name,
 * vserver, volume, path) from the original share and the clone volume info, then stores it and a
 * new storage system directory on the ResourceCloneInfo. CreateResource must run after that,
 * because it reads cloneInfo.NewResource to build CIFSShareSettings and asks the CIFS server
 * management provider to provision the share. RemoveResource deletes a share by name through the
 * same provider. Both calls log provider failures and hand the provider result back to the caller.
 */
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure.Utils;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SnapDrive.Pelnetia.Core
{
    public class SMBSnapConnectStrategy : ISnapConnectStrategy
    {
        /// <summary>
        /// Fills cloneInfo.NewResource and cloneInfo.NewStorageSystemDirectory without contacting
        /// storage. Any exception is caught and only logged, so the caller gets no failure signal;
        /// if it happens before the NewResource assignment further down, NewResource keeps whatever
        /// it held before.
        /// </summary>
        public void UpdateCloneResource(ResourceCloneInfo cloneInfo, CloneVolumeInfo cloneVolumeInfo,SDSnapshotConnectRequest1 request)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();               

                // Expects an SDCIFSShare; with any other resource type the cast yields null and
                // the first property read below throws into the catch block.
                SDCIFSShare originalShare = (cloneInfo.OriginalResource as SDCIFSShare);
                SDCIFSShare newCloneShare = new SDCIFSShare();

                // Share settings are carried over from the original share unchanged; only the
                // vserver, names, volume and path below are made to point at the clone.
                newCloneShare.Acl = originalShare.Acl;
                newCloneShare.AttributeCacheTtl = originalShare.AttributeCacheTtl;
                newCloneShare.CifsServer = originalShare.CifsServer;
                newCloneShare.Comment = originalShare.Comment;
                newCloneShare.DirUmask = originalShare.DirUmask;
                newCloneShare.FileUmask = originalShare.FileUmask;
                newCloneShare.Ranges = originalShare.Ranges;
                newCloneShare.ResourceType = originalShare.ResourceType;
                newCloneShare.ShareProperties = originalShare.ShareProperties;
                newCloneShare.SymlinkProperties = originalShare.SymlinkProperties;
                newCloneShare.VServer = cloneVolumeInfo.CloneVserver;

                // Without a prefix the suffix is appended to both names, e.g. share "data" with
                // suffix "_c" becomes "data_c". With a prefix the suffix is ignored and the name
                // is prefix + original name + a 15-digit local timestamp + SdSequence.Next, while
                // the resource name is rebuilt as a UNC path \\CifsServer\ShareName on the
                // original CIFS server.
                if (string.IsNullOrEmpty(cloneVolumeInfo.Prefix))
                {
                    newCloneShare.ShareName = originalShare.ShareName + cloneVolumeInfo.Suffix;
                    newCloneShare.ResourceName = originalShare.ResourceName + cloneVolumeInfo.Suffix;
                }
                else
                {
                    string timeStamp = DateTime.Now.ToString("MMddyyHHmmssfff");
                    newCloneShare.ShareName = cloneVolumeInfo.Prefix + originalShare.ShareName + timeStamp + SdSequence.Next.ToString();
                    newCloneShare.ResourceName = string.Format("\\\\{0}\\{1}", originalShare.CifsServer, newCloneShare.ShareName);
                }

                newCloneShare.Volume = cloneVolumeInfo.CloneVolume;
                newCloneShare.Path = cloneVolumeInfo.CloneVolumeJunctionPath;

                // Points the share at the same subdirectory inside the clone as in the original. A
                // leading slash decides whether a separator is added: junction "/vol_c" with
                // "dir1" or with "/dir1" both give "/vol_c/dir1".
                if (cloneInfo.StorageSystemDirectory != null && !string.IsNullOrEmpty(cloneInfo.StorageSystemDirectory.RelativePhysicalPath))
                {
                    if (cloneInfo.StorageSystemDirectory.RelativePhysicalPath[0] == '/')
                    {
                        newCloneShare.Path += cloneInfo.StorageSystemDirectory.RelativePhysicalPath;
                    }
                    else
                    {
                        newCloneShare.Path = newCloneShare.Path + "/" + cloneInfo.StorageSystemDirectory.RelativePhysicalPath;
                    }
                }

                cloneInfo.NewResource = newCloneShare;
                // The new directory's volume is named after the clone volume, and that name is not
                // overwritten below. FullPath, junction data, resource name and vserver are taken
                // from the original volume when one is present.
                cloneInfo.NewStorageSystemDirectory = new SDStorageSystemDirectory();
                cloneInfo.NewStorageSystemDirectory.Volume = new SDStorageVolume();
                cloneInfo.NewStorageSystemDirectory.Volume.Name = cloneVolumeInfo.CloneVolume;
                
                if (cloneInfo.StorageSystemDirectory != null)
                {
                    cloneInfo.NewStorageSystemDirectory.StorageSystemId = cloneInfo.StorageSystemDirectory.StorageSystemId;
                    cloneInfo.NewStorageSystemDirectory.ResourceName = cloneInfo.StorageSystemDirectory.ResourceName;

                    if (cloneInfo.StorageSystemDirectory.Volume != null)
                    {
                        cloneInfo.NewStorageSystemDirectory.Volume.FullPath = cloneInfo.StorageSystemDirectory.Volume.FullPath;
                        cloneInfo.NewStorageSystemDirectory.Volume.JunctionParentName = cloneInfo.StorageSystemDirectory.Volume.JunctionParentName;
                        cloneInfo.NewStorageSystemDirectory.Volume.JunctionPath = cloneInfo.StorageSystemDirectory.Volume.JunctionPath;
                        cloneInfo.NewStorageSystemDirectory.Volume.ResourceName = cloneInfo.StorageSystemDirectory.Volume.ResourceName;
                        cloneInfo.NewStorageSystemDirectory.Volume.Vserver = cloneInfo.StorageSystemDirectory.Volume.Vserver;
                    }
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError("An error occured while updating resource clone information");
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Provisions the clone share described by cloneInfo.NewResource, so UpdateCloneResource
        /// must have run first. CIFS server, comment, umasks and attribute cache TTL come from the
        /// share passed in as resource; name, path, properties and target system come from the
        /// clone share. There is no catch, so exceptions propagate after the end-of-function log.
        /// </summary>
        public SDMessage CreateResource(string storageSystem,SDStorageResource resource,ResourceCloneInfo cloneInfo ,SDSnapshotConnectRequest1 connectRequest,out SDStorageResource clonedResource)
        {
            clonedResource = null;
            try
            {
                PelnetiaLogger.LogBeginFunction();

                CIFSShareSettings shareSettings = new CIFSShareSettings();
                SDCIFSShare share = resource as SDCIFSShare;
                SDCIFSShare cloneShare = cloneInfo.NewResource as SDCIFSShare;

                // Optional values are copied only when set, so absent ones stay unset in the
                // settings; the TTL is narrowed to int.
                if (share.AttributeCacheTtl.HasValue)
                {
                    shareSettings.AttributeCacheTtl = (int)share.AttributeCacheTtl.Value;
                }
                shareSettings.CIFSServer = share.CifsServer;
                shareSettings.Comment = share.Comment;
                if (share.DirUmask.HasValue)
                {
                    shareSettings.DirUmask = share.DirUmask;
                }
                if (share.FileUmask.HasValue)
                {
                    shareSettings.FileUmask = share.FileUmask;
                }

                shareSettings.Name = cloneShare.ShareName;
                shareSettings.Path = cloneShare.Path;

                // TrimEnd strips every trailing slash, e.g. "/vol_c/dir1//" becomes "/vol_c/dir1".
                if (shareSettings.Path.EndsWith("/"))
                {
                    //Trim trailing slash if present
                    shareSettings.Path = shareSettings.Path.TrimEnd(new char[] { '/' });
                }

                // Properties are copied into new lists only when non-empty; null or empty leaves
                // the settings field unset.
                if (cloneShare.ShareProperties != null && cloneShare.ShareProperties.Count() > 0)
                {
                    shareSettings.ShareProperties = new List<string>(cloneShare.ShareProperties);
                }

                // The storageSystem argument is only the fallback target, used when the clone
                // share has no vserver.
                shareSettings.StorageSystem = storageSystem;

                //Provision the share on the clone's vserver when one is known
                if (!string.IsNullOrEmpty(cloneShare.VServer))
                {
                    shareSettings.StorageSystem = cloneShare.VServer;
                }

                if (cloneShare.SymlinkProperties != null && cloneShare.SymlinkProperties.Count() > 0)
                {
                    shareSettings.SymlinkProperties = new List<string>(cloneShare.SymlinkProperties);
                }


                PelnetiaLogger.LogTrace(string.Format("Provisioning share: {0}", cloneShare.ToString()));

                ProvisionCIFSShareRequest provisionShareRequest = new ProvisionCIFSShareRequest(shareSettings);

                //Initiate provision 
                ProvisionCIFSShareResponse provisionShareResponse = StorageServiceProviderFactory.CIFSServerMgmtServiceProvider.ProvisionCIFSShare(provisionShareRequest);

                // A missing response, a missing result or any non-success code is logged, together
                // with the provider's message when it has one. Logging does not stop the method,
                // so a failed result still reaches the caller.
                if (provisionShareResponse == null ||
                    provisionShareResponse.Result == null ||
                    provisionShareResponse.Result.SDError != SDResult.SA_SUCCESS)
                {
                    PelnetiaLogger.LogError(string.Format("Failed to provision share: {0}", cloneShare.ToString()));
                    if (provisionShareResponse != null && provisionShareResponse.Result != null &&
                        !string.IsNullOrEmpty(provisionShareResponse.Result.Message))
                        PelnetiaLogger.LogError(provisionShareResponse.Result.Message);
                }

                // A null response returns null and leaves clonedResource null. Otherwise the
                // provider's result is returned as is, and clonedResource is whatever share the
                // response carries, even when the result is a failure.
                if (provisionShareResponse == null)
                    return null;

                clonedResource = provisionShareResponse.Share;

                return provisionShareResponse.Result;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Deletes the share named by the resource's ShareName on the given storage system;
        /// resource must be an SDCIFSShare or the trace call throws. Returns null when the provider
        /// gives no response, and otherwise the provider's result, success or not, after logging
        /// failures the same way as CreateResource. Exceptions propagate.
        /// </summary>
        public SDMessage RemoveResource(string storageSystem, SDStorageResource resource,bool ignorePathContainVMPCheck=false)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                SDCIFSShare share = resource as SDCIFSShare;
                PelnetiaLogger.LogTrace(string.Format("Removing share: {0}", share.ShareName));

                RemoveCIFSShareRequest removeShareRequest = new RemoveCIFSShareRequest();
                removeShareRequest.StorageSystem = storageSystem;
                removeShareRequest.Name = share.ShareName;

                RemoveCIFSShareResponse removeShareResponse = StorageServiceProviderFactory.CIFSServerMgmtServiceProvider.RemoveCIFSShare(removeShareRequest);
                if (removeShareResponse == null ||
                   removeShareResponse.Result == null ||
                   removeShareResponse.Result.SDError != SDResult.SA_SUCCESS)
                {
                    PelnetiaLogger.LogError(string.Format("Failed to remove share: {0}", share.ShareName));
                    if (removeShareResponse != null && removeShareResponse.Result != null &&
                        !string.IsNullOrEmpty(removeShareResponse.Result.Message))
                        PelnetiaLogger.LogError(removeShareResponse.Result.Message);
                }

                if (removeShareResponse == null)
                    return null;

                return removeShareResponse.Result;

            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }
    }
}

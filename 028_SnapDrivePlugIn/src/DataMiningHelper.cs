/*
 * Collects usage information for feature tracking and returns it as strings.
 * InitializeFeatureTracking first resolves a storage system address. It then records with
 * UsageManager whether the Hyper-V role is present, whether any active storage volume takes part
 * in SnapMirror or SnapVault, and whether the licenses validate (licensed) or not (demo).
 * GetDataMiningStrings reads the tracked result back through UsageHelper.BuildFeatureBits. Both
 * methods log and swallow their exceptions instead of passing them on.
 */
using System;
using System.Collections.Generic;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Core;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Core.Host;
using SMCoreContracts;
using SnapDrive.Pelnetia.ServiceProviders;
using System.Linq;

namespace SnapDrivePlugIn
{
    public class DataMiningHelper
    {
        public static void InitializeFeatureTracking(string ipOrDNSName)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                // With no address given, the first ONTAP storage system is used: its preferred IP
                // address if set, otherwise its identity. If there is no such system, the address
                // stays empty and the run is tracked as demo.
                if (string.IsNullOrEmpty(ipOrDNSName))
                {
                    PelnetiaLogger.LogTrace("empty filer target, query for ONTAP, preferred ");
                    IEnumerable<SDStorageSystemId> avaliableFilers = StorageSystemManager.ONTAPStorageSystems;
                    if (avaliableFilers != null && avaliableFilers.Count() != 0)
                    {
                        SDStorageSystemId filer = avaliableFilers.First();
                        if (!string.IsNullOrEmpty(filer.PreferredIpAddress))
                        {
                            ipOrDNSName = filer.PreferredIpAddress;
                            PelnetiaLogger.LogTrace("using preferred IP address " + ipOrDNSName);
                        }
                        else
                        {
                            ipOrDNSName = filer.Identity;
                            PelnetiaLogger.LogTrace("using filer  " + ipOrDNSName);
                        }
                    }
                }

                bool isHVRolePresent = HyperVVMManagement.QueryHyperVRole();
               
                if (isHVRolePresent)
                {
                    UsageManager.TrackFeature(UsageManager.Feature.eVirtualization_HyperVParentOS);
                }
                SDGetActiveStoragesRequest request = new SDGetActiveStoragesRequest();
                // Mirror info is requested because the SnapMirror and SnapVault flags checked
                // below are read from each volume. Licensing and FlexClone level are not needed.
                request.GetMirrorInfo = true;
                request.GetLicensingInfo = false;
                request.GetFlexCloneLevel = false;
                SDStorageFootprintProvider provider = new SDStorageFootprintProvider();                
                SDGetActiveStoragesResponse response = provider.SDGetActiveStorages(request);
                
                // This LINQ query is deferred, so the filter runs again for each Any call below.
                // Only graphs whose storage system resource has a volume with a non-empty name are
                // considered.
                var resourcesHavingVolume = response.StorageObjectGraphs.Where(
                        graph => graph.GetStorageSystemResource() != null &&
                            graph.GetStorageSystemResource().Volume != null &&
                            string.IsNullOrEmpty(graph.GetStorageSystemResource().Volume.Name) == false);

                // True when at least one such volume is a SnapMirror destination or source.
                // SnapVault below is judged the same way, by primary or secondary.
                bool isSnapMirrorInUse = resourcesHavingVolume.Select(graph => graph.GetStorageSystemResource())
                    .Select(resource => resource.Volume)
                    .Any(volume => (volume.SnapMirrorDest == true || volume.SnapMirrorSource == true));

                bool isSnapVaultInUse = resourcesHavingVolume.Select(graph => graph.GetStorageSystemResource())
                        .Select(resource => resource.Volume)
                        .Any(volume => (volume.SnapVaultPrimary == true || volume.SnapVaultSecondary == true));                

                if (isSnapMirrorInUse)
                {
                    UsageManager.TrackFeature(UsageManager.Feature.eONTAPFeature_SnapMirror);
                }

                if (isSnapVaultInUse)
                {
                    UsageManager.TrackFeature(UsageManager.Feature.eONTAPFeature_SnapVault);
                }             

                if (!string.IsNullOrEmpty(ipOrDNSName))
                {
                    // Both licenses are validated against the single resolved address. A
                    // PelnetiaException marks demo. Any other exception falls to the outer catch,
                    // and then neither IsLicensed nor IsDemo is tracked.
                    List<string> licenses = new List<string> { "snapdrive_windows",
                                                                     "flexclone"};
                    try
                    {
                        LicenseManager.ValidateLicense(new List<string> { ipOrDNSName }, licenses);
                        UsageManager.TrackFeature(UsageManager.Feature.IsLicensed);
                    }
                    catch (PelnetiaException)
                    {
                        UsageManager.TrackFeature(UsageManager.Feature.IsDemo);
                    }
                }
                else
                {
                    UsageManager.TrackFeature(UsageManager.Feature.IsDemo);
                }
            }
            catch (Exception e)
            {
                // Features tracked before the failure stay recorded, and the method returns
                // normally.
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static List<string> GetDataMiningStrings()
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();
                List<string> strIds = null;
                UsageHelper.BuildFeatureBits(out strIds);

                return strIds;
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }

            // Reached only after an exception, so callers get an empty list on failure.
            return new List<string>();
        }
    }
}

/*
 * Picks the converter for a list of host resources from three instances that are created once in
 * static fields and shared by all calls. The choice rests on the first resource's type:
 * SDFileSystem or SDDirectory go to the Windows file-system resolver, SDNASDir goes to the NFS
 * converter, and every other type goes to the CIFS share converter. A null list returns null.
 */
using System.Collections.Generic;
using System.Linq;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SMCoreContracts;
using System.IO;
using SnapDrive.Pelnetia.Core.Discovery;

namespace SnapDrive.Pelnetia.Core
{
    public static class HostToStorageConverterFactory
    {
        static   IHostToStorageConverter windowsFileSystemToStorageConverter = new HostFileSystemToStorageResolver();
        static IHostToStorageConverter cifsShareToStorageConverter = new SnapDrive.Pelnetia.Core.CifsShareFootprintHelper.CifsShareToStorageConverter();
        static IHostToStorageConverter nfsShareToStorageConverter = new NFStoStrorageConverter();
        internal static IHostToStorageConverter GetConverter(IEnumerable<SDStorageResource> hostResources)
        {
            if (hostResources == null)
            {
                return null;
            }

            if ((hostResources.FirstOrDefault().ResourceType == ResourceType.SDFileSystem) || (hostResources.FirstOrDefault().ResourceType == ResourceType.SDDirectory))
            {
                return windowsFileSystemToStorageConverter;
            }
            else if (hostResources.FirstOrDefault().ResourceType == ResourceType.SDNASDir)
            {
                return nfsShareToStorageConverter;
            }
            else
            {
                return cifsShareToStorageConverter;
            }
            
        }
    }
}

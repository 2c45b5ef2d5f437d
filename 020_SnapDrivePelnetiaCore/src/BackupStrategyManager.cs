/*
 * Maps a resource type to a shared strategy instance. SMB shares get the CIFS strategy, disks and
 * LUN paths get the SAN strategy, and any other type gets null. The two instances are created once
 * and reused by every caller, including concurrent backup tasks.
 */
using System;
using SMCoreContracts;
using Microsoft.Win32;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Pelnetia.Core
{
    public static class BackupStrategyManager
    {
        /// <summary>CifsBackupStrategy Object</summary>
        private static CifsBackupStrategy cifsBackupStrategy = new CifsBackupStrategy();

        /// <summary>SanBackupStrategy Object</summary>
        private static SanBackupStrategy sanBackupStrategy = new SanBackupStrategy();

        public static IBackupStrategy GetBackupStrategy(ResourceType resourcetype)
        {
            if (resourcetype == ResourceType.SDSMBShare)
            {
                return cifsBackupStrategy;
            }
            else if (resourcetype == ResourceType.Disk ||
                     resourcetype == ResourceType.SDStorageLunPath)
            {
                return sanBackupStrategy;
            }
            return null;
        }
    }
}

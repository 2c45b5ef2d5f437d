using SMCoreContracts;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    /// <summary>
    /// Result codes the providers put in SDMessage.SDError.
    /// </summary>
    public static class SDCode
    {
        public const int SD_SUCCESS = 0;
        public const int SDError_Invalid_Input = 101;
        public const int SDError_Failure = 102;
    }

    public enum PelnetiaErrorCodes
    {
        SDHPF_S_OK = 0
    }

    /// <summary>
    /// Turns a storage system LUN found on a controller into the LUN resource of a response.
    /// </summary>
    public static class LunManagementHelper
    {
        /// <summary>
        /// Null when no LUN was found.
        /// </summary>
        public static SDStorageSystemLUN GetSDStorageSystemLUN(Lun lun)
        {
            if (lun == null)
            {
                return null;
            }

            SDStorageSystemLUN storageLun = new SDStorageSystemLUN();
            storageLun.LunPath = lun.LunPath;
            storageLun.ResourceName = lun.FilerName + ":" + lun.LunPath;
            storageLun.SerialNumber = lun.SerialNumber;
            storageLun.Size = lun.Size;
            storageLun.Uuid = lun.uuid;
            storageLun.IgroupName = lun.IGroupName;
            if (!string.IsNullOrEmpty(lun.Volume))
            {
                storageLun.Volume = new SDStorageVolume();
                storageLun.Volume.Vserver = lun.FilerName;
                storageLun.Volume.Name = storageLun.Volume.ResourceName = lun.Volume;
            }

            return storageLun;
        }
    }
}

namespace SnapDrive.Pelnetia.Core.Host
{
    /// <summary>
    /// Controls whether newly discovered disks are brought online or left offline.
    /// </summary>
    public enum NewDiskPolicy
    {
        /// <summary>
        /// Unknown is zero, so it is the value an uninitialized field of this type holds.
        /// </summary>
        unknown,                    /**< unknown, set to the value it was last configured, or if unknown, use defined default */
        onlineAll,                  /**< bring all new disks online */
        offlineShared,              /**< Microsoft-default, bring only offline shared new disks (e.g., SAN) */
        offlineAll,                 /**< DEPRECATED: consider using offlineShared, bring all disks offline */
        offlineInternal,            /**< bring internal SCSI new disks offline (SCSI0, SCSI1, SCSI2).
                                         Includes internal HW RAID types, direct attach SAS, SATA
                                         Used for clusters and MSCS shared disk environments where it is desireable
                                         to have drives that are not identified as shared to MSCS clustering be used for locally
                                         attached storage.  */
    }
}

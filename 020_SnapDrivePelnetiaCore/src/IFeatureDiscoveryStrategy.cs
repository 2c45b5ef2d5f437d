using System;

namespace SnapDrive.Pelnetia.Core
{
    /// <summary>
    /// We define an interface for all supported SD Features for GaldaLor Host Services
    /// </summary>
    public interface IFeatureDiscoveryStrategy
    {
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isRDM(string host);
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isVMDK(string host);
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// Get the MPIO information using MPIO CHS
        /// </summary>
        bool isMPIO();
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// Use an xml configuration file that maps Console to HBA drivers OR 
        /// Use the FcHBA adapter management API.
        /// </summary>
        bool isFibreChannel(string host);
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isISCSI_Microsoft(string host);
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isHyperVGuest();
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isVMWareGuest();
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isVHD();
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isCSV(string host);
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isHttp();
        /// <summary>
        /// Returns boolean value. Check the general mechanism in Feature Discovery Module.
        /// </summary>
        bool isHttpS();
        /// <summary>
        /// Reports whether pass-through disks are present.
        /// </summary>
        bool isPassThru();
    }
}

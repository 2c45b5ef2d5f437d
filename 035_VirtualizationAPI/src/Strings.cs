using System;

namespace VirtualizationAPI
{
    /// <summary>
    /// Cretaed code for registry entries required for handling ESX server Hydration
    /// </summary>
    public class CESXStringConstants
    {
        //path to registry location to get the EXS information, Server, username, password
        public static string REG_VMWAREESX = @"SYSTEM\CurrentControlSet\Services\SCWPluginService\Parameters\VMwareEsx";


        //path to registry location to get the VMware installtion path
        public static string REG_VMWARETOOLS = @"SYSTEM\CurrentControlSet\Services\VMMEMCTL";
        ///path to registry location to get the VMware installtion path
        public static string REG_INSTALLPATHKEY = @"SOFTWARE\VMware, Inc.\VMware Tools";
        ///path to registry location to get the VMware installtion path
        public static string REG_INSTALLPATHKEY_64 = @"SOFTWARE\Wow6432Node\VMware, Inc.\VMware Tools";
        ///path to registry location of the plugin service parameters
        public static string REG_PARAMETERS = @"SYSTEM\CurrentControlSet\Services\SCWPluginService\Parameters";

        //Name for displaying the plugin service for vcenter.
        public static string REG_DISPLAYNAME = "DisplayName";
        //URL under the path REG_VMWAREESX
        public static string REG_URL = "url";
        //User name under the path REG_VMWAREESX
        public static string REG_USERNAME = "username";
        //password under the path REG_VMWAREESX
        public static string REG_PASSWORD = "password";
        //Flag for detecting whether this plug in is used for ESX or not
        public static string REG_ESXENABLED = "EsxEnabled";
        //Flag for detecting whether ESX retry should be enabled or not.
        public static string REG_ESXRETRY = "ESXRetry";
        //Installation Path key in the VMware tools section
        public static string INSTALLPATH = "InstallPath";
        //Image path key in the VMware tools installation path
        public static string IMAGEPATH = "ImagePath";
        //Virtualization Temp ESX server IP
        public static string REG_HOSTIPs = "hostips";
        //Virtualization Temp HBA LUN IDs
        public static string REG_HBAs = "hbas";
        //Memory Controller string in the path REG_TOOLS.
        public static string MEMORY_CONTROLLER = "VMware server memory controller";
        //Memory controller ESX 4.x Controller.
        public static string MEMORY_CONTROLLER_ESX4 = "Memory Control Driver";
        //URL string starting with https prefix to access the vcenter SDK or the esx server.
        public static string URL_START = "https://";
        ///URL end in vcenter SDK
        public static string URL_END = ":443/sdk";
        ///Physical mode constant
        public static string PHYSICALMODE = "physicalMode";
        ///Device manager suffix for vmfs
        public static string DEVICENAME = "/vmfs/devices/disks/";
        //vendor GaldaLor identification
        public static string VENDOR_GALDALOR = "GALDALOR  ";
        //vendor IBM identification
        public static string VENDOR_IBM = "IBM     ";
        //constant for lun disk
        public static string LUN_DISK = "disk";
        //Key name in the registry entry for finding whether the current IBM LUN is supported under this VMware setup or not
        public static string SUPPORTED_IBM_PID = "SupportedIBMProductIDs";
        //Thread name for reinitializing the vCenter adapters.
        public static string REINITIALIZETHREADNAME = "REINITIALIZE";
        //String constant in the exception for identifying the failure of disk ADD.
        public static string OPFAILEDCONCURRENT = "Operation failed due to concurrent modification by another operation";
        //String constant in the exception for identifying the non-existence of current spec file
        public static string FILENOTFOUND="A file was not found";
        //String constant in the exception for identifying the failure to add the disk
        public static string ADDDISKFAILED = "Failed to add disk";
        //String constant in the exception for identifying the Time out for the add disk operation
        public static string OPERATIONTIMEDOUT = "The operation has timed out";
        //String constant in the exception for identifying the errors which take place when we dont find the machine for which we are finding s/n number
        public static string OBJNOLONGEREXISTS = "The request refers to an object that no longer exists or has never existed";
        //String constant in the exception for identifying the errors which take place when we try to remove the disk which does not exists
        public static string OBJNOTFOUND = "The object has already been deleted or has not been completely created";
        //String constant in the exception for identifying the erros which take place when we are unable to power on the virtual server.
        public static string FAILEDPOWERON = "Failed to power on";

        //CDropAPI4: String constant for checking whether the VMware is Esx4 or not.
        public static string ESX4_APIVERSION = "4.";

        //CDropAPI4: String constant for checking whether the VMware is Esx5 or not.
        public static string ESX5_APIVERSION = "5.";

        //String constant for checking whether the virtual machine has LSI SAS or LSI PARALLEL SCSI controller exist or not
        public static string LSISCSI_NOT_COMPATIBLE = "There are no compatible SCSI controllers to map this device.";

        //String constant to look for config.product in vim property
        public static string ESX_CONFIG_PRODUCT = "config.product";

        //String constant to look for configManager.advancedOption in vim property
        public static string ESX_CONFIGMANGER_ADVOPTION = "configManager.advancedOption";

        //VMFS3.FailVolumeOpenIfAPD
        public static string VMFS3_FAILOPENIFAPD = "VMFS3.FailVolumeOpenIfAPD";

        /// <summary>
        /// Version strings are compared with the API version reported by the host.
        /// ESX4_0_APIVERSION and ESX4_1_APIVERSION are full versions, unlike the "4." and "5."
        /// prefixes above, so they single out one release. Each is paired with a build number
        /// below; for example 4.0.0 with build 398348 identifies ESX 4 U3. Changing one value of a
        /// pair without the other breaks that match.
        /// </summary>
        public static string ESX4_0_APIVERSION = "4.0.0";
        //Build Number for ESX 4 U3
        public static string ESX_BUILD_VERSION_U3 = "398348";

        // ESX 4.1 version to check the ESX version is 4.1 or latest version
        public static string ESX4_1_APIVERSION = "4.1.0";
        /// <summary>
        /// Build number paired with ESX4_1_APIVERSION, used to tell whether a 4.1 host is at U1. It
        /// is kept as a string, so any check against it that compares text rather than numbers
        /// orders "348481" and "398348" character by character.
        /// </summary>
        public static string ESX_BUILD_VERSION_U1 = "348481";

        //Constant VMFS datastore version three
        public static string VMFS_DS_VERSION_THREE = "3.";
    }


    /// <summary>
    /// Error strings used while handling ESX server Hydration
    /// </summary>
    public class CESXStringErrors
    {
        //exception string for Invalid ESX IP given to API
        public static string ESX_INVALIDIP = "Invalid VirtualCenter or ESX Server IP address / Name, VirtualMachine {0} is not part of {1} VirtualCenter or ESX Server.\nPlease enter correct VirtualCenter or ESX Server IP Address or Host Name";
        //exception string for Invalid Argument ESX host given
        public static string ESX_INVALIDARG = "Invalid Argument";
        //registry key opening is failing
        public static string ESX_REGKEYOPENFAILED = "Opening of registry key failed";
        //Invalid ip address provided by user
        public static string ESX_INVALIDIPADDRESSFORMAT = "IP address provided is not valid";
        /// <summary>
        /// Composite format string with one placeholder: {0} takes the ESX host or vCenter address
        /// or name the caller supplied. Keep exactly one placeholder. string.Format throws
        /// FormatException when the format refers to an argument index that is not supplied, so
        /// adding {1} without passing a second value would raise that exception instead of
        /// producing this message. ESX_INVALIDIP above needs two arguments in the same way: {0} is
        /// the virtual machine and {1} the server.
        /// </summary>
        public static string ESX_INVALID_INITIATOR = "There are no enabled FC or iSCSI initiators on the specified ESX host or ESX hosts managed by the specified Vcenter server (specified ip or name was {0}). Please enable at least one initiator or specify a different ESX host or Vcenter Server,in order to perform this Operation.";
    }

}

/*
 * Gives WCF callers two things: one shared instance of each service provider through typed static
 * properties, and a virtualization service that wraps host calls into response messages.
 * ServiceProviderFactory builds every provider in static field initializers, so all callers in the
 * process share the same objects. SDVirtualizationServiceProvider is created per call and lets the
 * service be re-entered. It asks the Hyper-V layer for virtual machines and turns any exception
 * into an error code and message. The Hyper-V role check passes the request straight to
 * VirtualizationManager.
 */
using System.ServiceModel;
using System;
using System.Collections.Generic;
using SMCoreContracts;
using System.ServiceModel.Description;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Core;

namespace SnapDrive.Pelnetia.ServiceProviders
{
    public static class ServiceProviderFactory
    {
        /// <summary>
        /// These initializers run once, when the class is first touched, so each property returns
        /// the same instance on every call; any state a provider keeps is shared by all callers and
        /// threads.
        /// </summary>
        private static SDSnapshotServiceProvider snapshotServiceProvider = new SDSnapshotServiceProvider();        
        private static SDDiscoveryServiceProvider discoveryServiceProvider = new SDDiscoveryServiceProvider();
        private static SDConfigurationServiceProvider configurationServiceProvider = new SDConfigurationServiceProvider();
        /// <summary>
        /// The field is typed as the SDProvisioningManagement contract but holds a
        /// ProvisioningManager, so callers only see that contract.
        /// </summary>
        private static SDProvisioningManagement provisioningServiceProvider = new ProvisioningManager();
        private static SDSnapRemoteServiceProvider snapRemoteServiceProvider = new SDSnapRemoteServiceProvider();
        private static SDAdminServiceProvider adminServiceProvider = new SDAdminServiceProvider();
        private static SDCIFSShadowCopyManagement cifsShadowCopyManagementServiceProvider = new CIFSShadowCopyManager();
        private static SDStorageFootprintProvider storageFootprintServiceProvider = new SDStorageFootprintProvider();
        /// <summary>
        /// This object is separate from provisioningServiceProvider; the two provisioning
        /// properties return different instances of different types.
        /// </summary>
        private static SDProvisioningServiceProvider sdProvisioningServiceProvider = new SDProvisioningServiceProvider();
        private static SDDebugSystem debugSystemProvider = new SDDebugSystemProvider();
        private static SDCloneSplitServiceProvider cloneSplitServiceProvider = new SDCloneSplitServiceProvider();
        private static SDAluaManagementServiceProvider aluaManagementServiceProvider = new SDAluaManagementServiceProvider();
        private static SDiSCSIManagementServiceProvider scsiMgmtprovider = new SDiSCSIManagementServiceProvider();
        //fcp port
        private static SDFCPManagementServiceProvider fcpMgmtprovider = new SDFCPManagementServiceProvider();
        
        /// <summary>
        /// Returning the field as SDSnapshot_v1_1 compiles only because SDSnapshotServiceProvider
        /// converts implicitly to that contract, and callers get only the contract's members.
        /// </summary>
        public static SDSnapshot_v1_1 SnapshotServiceProvider
        {
            get {
                return snapshotServiceProvider;
            }
        }
		public static SDDiscovery_v10 DiscoveryServiceProvider
        {
            get
            {
                return discoveryServiceProvider;
            }
        }
    
        public static SDConfiguraiton ConfigurationServiceProvider
        {
            get
            {
                return configurationServiceProvider;
            }
        }
        
        public static SDProvisioningManagement ProvisioningServiceProvider
        {
            get
            {
                return provisioningServiceProvider;
            }
        }

        public static SDSnapRemote_v1_3 SnapRemoteServiceProvider
        {
            get
            {
                return snapRemoteServiceProvider;
            }
        }

        /// <summary>
        /// Unlike most properties here, this one and a few others return the concrete provider type
        /// rather than a contract interface.
        /// </summary>
        public static SDAdminServiceProvider AdminServiceProvider
        {
            get
            {
                return adminServiceProvider;
            }
        }

        public static SDCIFSShadowCopyManagement CIFSShadowCopyManagementServiceProvider
        {
            get
            {
                return cifsShadowCopyManagementServiceProvider;
            }
        }

        public static SDStorageFootprintProvider StorageFootprintServiceProvider
        {
            get
            {
                return storageFootprintServiceProvider;
            }
        }

        public static SDDebugSystem DebugServiceProvider
        {
            get
            {
                return debugSystemProvider;
            }
        }
        
        public static SDProvision_v1_1 SDProvisioningServiceProvider
        {
            get
            {
                return sdProvisioningServiceProvider;
            }
        }

        public static SDCloneSplitServiceProvider CloneSplitServiceProvider
        {
            get
            {
                return cloneSplitServiceProvider;
            }
        }

        public static SDAluaManagementServiceProvider AluaManagementServiceProvider
        {
            get
            {
                return aluaManagementServiceProvider;
            }
        }

        /// <summary>
        /// The field named scsiMgmtprovider is exposed under the name IscsiMgmtProvider through the
        /// IiSCSIManagement contract.
        /// </summary>
        public static IiSCSIManagement IscsiMgmtProvider
        {
            get
            {
                return scsiMgmtprovider;
            }
        }

        public static SMCoreContracts.IFCPManagement FcpMgmtProvider
        {
            get
            {
                return fcpMgmtprovider;
            }
        }
    }


    #region Virtualization Service Provider
    /// <summary>
    ///  This is a critical component supporting the message transfer between guest VM and host PELNETIA. All the critical exceptions are
    /// captured and reported back with an error code.
    /// </summary>
    [ServiceBehavior(
        ConcurrencyMode = ConcurrencyMode.Reentrant,
        InstanceContextMode = InstanceContextMode.PerCall
        )]
    public class SDVirtualizationServiceProvider : SMCoreContracts.Virtualization.IVirtualMachineManagement
    {

        #region IVirtualMachineManagment Members

        /// <summary>
        /// This method is used to retrieve all the virtual machines info in the host
        /// </summary>
        public SMCoreContracts.Virtualization.SDGetVirtualMachinesResponse SDGetVirtualMachines(SMCoreContracts.Virtualization.SDGetVirtualMachinesRequest request)
        {
            // The null check sits outside the try block, so a null request reaches the caller as
            // an ArgumentNullException instead of becoming an error code in the response.
            PelnetiaLogger.LogBeginFunction();
            // Initialize runs on every request, before any virtual machine lookup.
            SnapDrive.Pelnetia.Core.HostToStorageConverter.Initialize();
            List<SMCoreContracts.Virtualization.VirtualMachine> coreVMList = null;
            if (request == null)
            {
                throw new ArgumentNullException(Resources.SDResources.SDVIRTUA_SDGETVIRTU_514);

            }
            SMCoreContracts.Virtualization.SDGetVirtualMachinesResponse response = new SMCoreContracts.Virtualization.SDGetVirtualMachinesResponse();

            try
            {
                // A new HyperVVMManagement is built for each request and not kept after it.
                SnapDrive.Pelnetia.Core.HyperVVMManagement hvmManagement = new SnapDrive.Pelnetia.Core.HyperVVMManagement();
                coreVMList = hvmManagement.SDGetVirtualMachines(request);
                // A fresh list is filled by AddRange, which throws on a null coreVMList; the
                // general catch then reports that as a generic failure.
                response.VirtualMachines = new List<SMCoreContracts.Virtualization.VirtualMachine>();
                response.VirtualMachines.AddRange(coreVMList);

                // The success message is set only after the list copy succeeds, so a partial copy
                // never reports success.
                response.Message = new SMCoreContracts.SDMessage();
                response.Message.SDError = SDErrorCodes.SD_RESULT_SUCCESS;
                response.Message.Message = Resources.SDResources.SDVIRTUA_SUCCESSFUL_515;
            }
            catch (PelnetiaException toe)
            {
                // The PelnetiaException handler puts Description into the message, while the
                // general handler below uses ex.Message; both set SD_ERR_GENERIC_FAILURE.
                response.Message = new SMCoreContracts.SDMessage();
                response.Message.Message = string.Format(Resources.SDResources.SDVIRTUA_FAILEDTORE_516, toe.Description);
                response.Message.SDError = SDErrorCodes.SD_ERR_GENERIC_FAILURE;
                PelnetiaLogger.LogCriticalError(string.Format("Failed to retrieve the virtual machine information, exception: {0}", toe.Description), toe);
            }
            catch (Exception ex)
            {
                response.Message = new SMCoreContracts.SDMessage();
                response.Message.Message = string.Format(Resources.SDResources.SDVIRTUA_FAILEDTORE_517, ex.Message);
                response.Message.SDError = SDErrorCodes.SD_ERR_GENERIC_FAILURE;
                PelnetiaLogger.LogCriticalError(string.Format("Failed to retrieve the virtual machine information, unknown exception: {0}", ex.Message), ex);
            }
            finally
            {
                // Release runs on both the success and failure paths, after the list items were
                // already copied into response.VirtualMachines; its return value replaces
                // coreVMList.
                coreVMList = CoreExtension.Release(coreVMList);
                PelnetiaLogger.LogEndFunction();
            }

            return response;
        }

        /// <summary>
        /// This method is used to check whether the hyper-v role has been enabled or not.
        /// </summary>
        public SMCoreContracts.Virtualization.SDIsHyperVRoleEnabledResponse SDIsHyperVRoleEnabled(SMCoreContracts.Virtualization.SDIsHyperVRoleEnabledRequest request)
        {
            PelnetiaLogger.LogBeginFunction();
            // This starting instance is replaced by the manager's result; it is only returned
            // as-is if that call returns normally with the same object.
            SMCoreContracts.Virtualization.SDIsHyperVRoleEnabledResponse response = new SMCoreContracts.Virtualization.SDIsHyperVRoleEnabledResponse();
            try
            {
                // There is no catch here, so any exception from VirtualizationManager reaches the
                // caller after the finally logs the end of the function.
                response = VirtualizationManager.SDIsHyperVRoleEnabled(request);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
            return response;
        }

        #endregion
    }
    #endregion
}

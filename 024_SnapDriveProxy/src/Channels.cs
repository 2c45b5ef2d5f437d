using System.ServiceModel;
using SMCoreContracts;
using SMCoreContracts.Virtualization;
using SmcorePluginContracts;

// Client channel types of the SnapDrive service contracts: each is its contract plus IClientChannel,
// as ChannelFactory<T> creates them. Where no contract carries the channel's own name, it is the
// contract the service hosts at that channel's endpoint (see SdProxyFactory).
namespace SnapDrive.Proxy
{
    public interface SDSnapshot_v1_1Channel : SDSnapshot_v1_1, IClientChannel { }
    public interface SDDiscovery_v10Channel : SDDiscovery_v10, IClientChannel { }
    public interface SDConfiguraitonChannel : SDConfiguraiton, IClientChannel { }
    public interface IVirtualMachineManagementChannel : IVirtualMachineManagement, IClientChannel { }
    public interface SDStorageResolutionChannel : SDStorageResolution, IClientChannel { }
    public interface SDCIFSShadowCopyManagementChannel : SDCIFSShadowCopyManagement, IClientChannel { }
    public interface SDProvisioningManagementChannel : SDProvisioningManagement, IClientChannel { }
    public interface SDAdminChannel : SDAdmin, IClientChannel { }
    public interface SDDebugSystemChannel : SDDebugSystem, IClientChannel { }
    public interface IiSCSIManagementChannel : IiSCSIManagement, IClientChannel { }
    public interface IFCPManagementChannel : IFCPManagement, IClientChannel { }
    public interface SDPortSetManangementChannel : SDPortSetManagement, IClientChannel { }
    public interface SDProvision_v1_1Channel : SDProvision_v1_1, IClientChannel { }
    public interface SDPlugInChannel : ISMPlugin, IClientChannel { }
    public interface SDManagement_Channel : SDManagement, IClientChannel { }
    public interface SDIgroup_Channel : IgroupManagement, IClientChannel { }
    public interface SDLun_Channel : LunManagement, IClientChannel { }
    public interface IVSSSupportChannel : IVSSSupport, IClientChannel { }
    public interface VMWareManagementChannel : VMWareManagement, IClientChannel { }
    public interface SALSnapshotManagementChannel : SDSnapshotManagement, IClientChannel { }
    public interface SDAluaManagementChannel : SDAluaManagement, IClientChannel { }
}

// Callers name these three with the contracts' namespace.
namespace SMCoreContracts
{
    public interface SDSnapRemote_v1_3Channel : SDSnapRemote_v1_3, IClientChannel { }
    public interface SDAdmin_v10Channel : SDAdmin_v10, IClientChannel { }
    public interface SDCloneSplit_v10Channel : SDCloneSplit_v10, IClientChannel { }
}

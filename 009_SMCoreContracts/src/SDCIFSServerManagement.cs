/*
 * Declares a plain interface with seven CIFS server and share operations, each taking one request
 * object and returning one response object.
 */
namespace SMCoreContracts
{
    using System.ServiceModel;

    public interface SDCIFSServerManagement
    {
        /// <summary>
        /// The method name drops "Storage", but its request and response types are the
        /// GetCIFSShareStorageFootPrint pair.
        /// </summary>
        GetCIFSShareStorageFootPrintResponse GetCIFSShareFootPrint(GetCIFSShareStorageFootPrintRequest request);

        SMCoreContracts.Cifs.SDGetCifsServerResponse GetCifsServer(SMCoreContracts.Cifs.SDGetCifsServerRequest request);

        ProvisionCIFSShareResponse ProvisionCIFSShare(ProvisionCIFSShareRequest request);

        GetSdCifsShareACLResponse GetCifsShareAcl(GetSdCifsShareACLRequest request);

        SetSdCifsShareACLResponse SetCifsShareAcl(SetSdCifsShareACLRequest request);

        RemoveCIFSShareResponse RemoveCIFSShare(RemoveCIFSShareRequest request);

        SDGetActiveStorageFileSystemsResponse GetFileSystems(SDGetActiveStorageFileSystemsRequest request);
    }
}

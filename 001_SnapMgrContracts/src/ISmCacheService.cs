/*
 * A WCF contract for setting, reading and removing storage connections and for updating the host
 * cache, each as a POST to its name.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;
using SnapMgrContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISmCacheService {
        [OperationContract]
        [WebInvoke(UriTemplate = "SetStorageConnection",Method = "POST")]
        SDSetStorageConnectionResponse SetStorageConnection(SDSetStorageConnectionRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetStorageConnection",Method = "POST")]
        SmGetStorageConnectionResponse GetStorageConnection(SmGetStorageConnectionRequest request);

        /// <summary>
        /// This uses SD-prefixed remove types, while RemoveStorageConnection in ISMStorageService
        /// uses Sm-prefixed ones at the same path, so one method cannot implement both.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "RemoveStorageConnection", Method = "POST")]
        SDRemoveStorageConnectionResponse RemoveStorageConnection(SDRemoveStorageConnectionRequest request);

        [WebInvoke(UriTemplate = "UpdateHostCache", Method = "POST")]
        [OperationContract]
        SmUpdateHostCacheResponse UpdateHostCache(SmUpdateHostCacheRequest request);
    }
}

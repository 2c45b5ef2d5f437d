/*
 * A WCF contract for storage connections (add, get, remove), storage names, and SAN and NAS
 * storage information, each posted to a path equal to its name. GetStorageConnection and
 * RemoveStorageConnection also appear in ISmCacheService under the same paths. The first shares
 * its types with that contract; the second does not.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;
using SMCoreContracts.Storage;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMStorageService {

        [WebInvoke(UriTemplate = "AddStorageConnection", Method = "POST")]
        [OperationContract]
        SmAddStorageConnectionResponse AddStorageConnection(SmAddStorageConnectionRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetStorageConnection", Method = "POST")]
        SmGetStorageConnectionResponse GetStorageConnection(SmGetStorageConnectionRequest request);

        [WebInvoke(UriTemplate = "RemoveStorageConnection", Method = "POST")]
        [OperationContract]
        SmRemoveStorageConnectionResponse RemoveStorageConnection(SmRemoveStorageConnectionRequest request);

        /// <summary>
        /// This accepts the base SmRequest and returns a bare list of SmKeyValue pairs instead of a
        /// dedicated response type.
        /// </summary>
        [WebInvoke(UriTemplate = "GetStorageNames", Method = "POST")]
        [OperationContract]
        List<SmKeyValue> GetStorageNames(SmRequest request);

        /// <summary>
        /// The two info calls use SD-prefixed request and response types, unlike the Sm types used
        /// above.
        /// </summary>
        [WebInvoke(UriTemplate = "GetSANStorageInfo", Method = "POST")]
        [OperationContract]
        SDGetLunInfoResponse GetSANStorageInfo(SDGetLunInfoRequest request);

        [WebInvoke(UriTemplate = "GetNASStorageInfo", Method = "POST")]
        [OperationContract]
        SDGetStorageResponse GetNASStorageInfo(SDGetStorageRequest request);
    }
}

/*
 * Defines the request and response messages for fetching a CIFS server by storage system, plus an
 * IsValid check that a request carries a storage system id with a non-empty name.
 */
using System;

namespace SMCoreContracts.Cifs
{
    public static class GetCifsServerExtensions
    {

        static public bool IsValid(this SDGetCifsServerRequest request)
        {
            // Any missing link in the chain, from the request to the name, yields false instead of
            // throwing.
            if ((request == null) || (request.StorageSystemId == null) || (String.IsNullOrEmpty(request.StorageSystemId.Name)))
            {
                return false;
            }

            return true;
        }
    }

    public class SDGetCifsServerRequest : SmRequestBase
    {
        public SDStorageSystemId StorageSystemId { get; set; }

        public SDGetCifsServerRequest(SDStorageSystemId id)
        {
            StorageSystemId = id;
        }
    }

    public class SDGetCifsServerResponse:SmResponseBase
    {
        public SDMessage Result { get; set; }
        public SDCifsServer CifsServer { get; set; }
    }
}

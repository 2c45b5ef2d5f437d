/*
 * Defines the request, response and result types for asking a storage system for the storage
 * footprint of CIFS shares. The request names shares and a storage system ID. The response returns
 * an overall status message and a list of results, each wrapping an SDCIFSShare.
 */
using System.Collections.Generic;

namespace SMCoreContracts
{
    //Request
    public class GetCIFSShareStorageFootPrintRequest : SmRequestBase
    {
        public string StorageSystemId { get; set; }
        public List<string> CIFSShares { get; set; }

        public GetCIFSShareStorageFootPrintRequest()
        {
            CIFSShares = new List<string>();
        }

        /// <summary>
        /// Copies the shares into a new list. When cifsShares is null, CIFSShares stays null,
        /// unlike the parameterless constructor, which starts with an empty list.
        /// </summary>
        public GetCIFSShareStorageFootPrintRequest(IEnumerable<string> cifsShares, string storageSystemId)
        {
            if (cifsShares != null)
            {
                CIFSShares = new List<string>();
                CIFSShares.AddRange(cifsShares);
            }
            StorageSystemId = storageSystemId;
        }
    }

    //Response
    public class GetCIFSShareStorageFootPrintResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }
        public List<GetCIFSShareStorageFootPrintResult> StorageFootPrintResults { set; get; }

        public GetCIFSShareStorageFootPrintResponse()
        {
            Result = new SDMessage();
            StorageFootPrintResults = new List<GetCIFSShareStorageFootPrintResult>();
        }

        /// <summary>
        /// Leaves StorageFootPrintResults null, so code reading a response built this way must
        /// check for null.
        /// </summary>
        public GetCIFSShareStorageFootPrintResponse(SDMessage result)
        {
            Result = result;
        }

        public GetCIFSShareStorageFootPrintResponse(List<GetCIFSShareStorageFootPrintResult> getFootprintResults, SDMessage result)
        {
            StorageFootPrintResults = getFootprintResults;
            Result = result;
        }
    }

    public class GetCIFSShareStorageFootPrintResult: SDMessage
    {
        // Get the size details for cifsshare
        public SDCIFSShare CIFSShare { get;  set; }

        public GetCIFSShareStorageFootPrintResult()
        {
        }

        public GetCIFSShareStorageFootPrintResult(SDCIFSShare share)
        {
            CIFSShare = share;
        }
    }
}

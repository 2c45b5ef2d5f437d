/*
 * Request and response for listing the SnapMirror relationships of one storage system; the
 * response pairs a status message with a list of SnapMirrorInfo entries.
 */
using System.Collections.Generic;

namespace SMCoreContracts
{
    public class GetSnapMirrorInfoRequest : SmRequestBase
    {
        /// <summary>
        /// The storage system in which we are talking to
        /// </summary>
        public string StorageSystem { get; set; }

        public GetSnapMirrorInfoRequest() : base()
        {
        }

        public GetSnapMirrorInfoRequest(string storageSystem) : base()
        {
            StorageSystem = storageSystem;
        }        
    }

    public class GetSnapMirrorInfoResponse : SmResponseBase
    {
        public SDMessage Result { get; set; }

        public List<SnapMirrorInfo> SnapMirrorInfo { get; set; }

        /// <summary>
        /// The default and result-only constructors both start with an empty list, so a response
        /// built by either never has a null list; the two-argument constructor keeps whatever list
        /// is passed, null included.
        /// </summary>
        public GetSnapMirrorInfoResponse() : base()
        {
            Result = new SDMessage();
            SnapMirrorInfo = new List<SnapMirrorInfo>();
        }

        public GetSnapMirrorInfoResponse(SDMessage result) : base()
        {
            Result = result;
            SnapMirrorInfo = new List<SnapMirrorInfo>();
        }

        public GetSnapMirrorInfoResponse(SDMessage result, List<SnapMirrorInfo> snapMirrorInfoList) : base()
        {
            Result = result;
            SnapMirrorInfo = snapMirrorInfoList;
        }

    }

}

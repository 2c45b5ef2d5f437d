/*
 * Maps one log-message query to a POST on LogViewerGetMessages; unlike the other contracts, this
 * interface carries no ServiceContract attribute.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SnapMgrContracts;

namespace SnapMgrContracts {

    public interface ISmLogViewer {
        [OperationContract]
        [WebInvoke(UriTemplate = "LogViewerGetMessages", Method = "POST")]
        SmLogViewerGetMessagesResponse LogViewerGetMessages(SmLogViewerGetMessagesRequest request);
    }
}

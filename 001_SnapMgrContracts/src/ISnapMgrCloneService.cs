/*
 * Clone contract with create, delete and post-clone operations, each also posted over HTTP to a
 * URI matching its name, plus the lifecycle members and Ping inherited from the base contract.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [ServiceContract]
    public interface ISnapMgrCloneService : ISmServiceProvider
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "CreateClone", Method = "POST")]
        SmCreateCloneResponse CreateClone(SmCreateCloneRequest request);
        [WebInvoke(UriTemplate = "DeleteClone", Method = "POST")]
        [OperationContract]
        SmDeleteCloneResponse DeleteClone(SmDeleteCloneRequest request);
        [OperationContract]
        [WebInvoke(UriTemplate = "PostClone", Method = "POST")]
        SmPostCloneResponse PostClone(SmPostCloneRequest request);
    }
}

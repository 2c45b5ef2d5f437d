/*
 * A single-operation WCF contract, extending ISmServiceProvider, that posts to RunScripts and
 * returns SmRunScriptsResponse, the same type ISmPolicyHandler.Execute returns.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISmConfigManagement : ISmServiceProvider {
        [OperationContract]
        [WebInvoke(UriTemplate = "RunScripts", Method = "POST")]
        SmRunScriptsResponse RunScripts(SmRunScriptsRequest request);
    }
}

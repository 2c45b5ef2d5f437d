/*
 * ISMPlugin extends ISMCoreBase with CanExecute, which has only an OperationContract and no
 * WebInvoke path, and with GetSchedulers, posted to its name. ISmServiceProvider and IGetLogs also
 * reach it through ISMCoreBase.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;
using SMCoreContracts.Logs;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMPlugin : ISMCoreBase, ISmServiceProvider, IGetLogs {
        [OperationContract]
        SmCanExecuteResponse CanExecute(SmCanExecuteRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetSchedulers", Method = "POST")]
        SmGetSchedulerResponse GetSchedulers(SmGetSchedulerRequest request);
    }
}

/*
 * A two-operation WCF contract that reads and writes dashboard preferences, each as a POST to its
 * own name; unlike ISMCoreBase, it inherits no other contract.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMDashboardService {

        [WebInvoke(UriTemplate = "GetPreferences", Method = "POST")]
        [OperationContract]
        SmDashboardGetPreferencesResponse GetPreferences(SmDashboardGetPreferencesRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "SetPreferences", Method = "POST")]
        SmDashboardSetPreferencesResponse SetPreferences(SmDashboardSetPreferencesRequest request);
    }
}

/*
 * A duplex WCF contract in which clients call Subscribe or Unsubscribe and the service calls them
 * back through ISMEvent. This needs a binding that supports callbacks.
 */
using System.ServiceModel;
using SnapMgrContracts;

namespace SnapMgrContracts {

    [ServiceContract(CallbackContract=typeof(ISMEvent))]
    public interface ISMSubscriptionService : ISmServiceProvider {

        [OperationContract]
        void Subscribe();

        [OperationContract]
        void Unsubscribe();
    }
}

/*
 * A callback contract used by ISMSubscriptionService. All three operations are one-way, so the
 * service sends them without waiting for any client reply.
 */
using System.ServiceModel;
using SMCoreContracts;

namespace SnapMgrContracts {

    [ServiceContract]
    public interface ISMEvent {

        [OperationContract(IsOneWay=true)]
        void OperationProgressEvent(SmEventMessage evt);

        [OperationContract(IsOneWay=true)]
        void HostUpdateEvent(SmHost host);

        [OperationContract(IsOneWay=true)]
        void Ping();
    }
}

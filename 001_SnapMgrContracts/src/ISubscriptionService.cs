/*
 * Parameterless WCF operations that let a caller subscribe and unsubscribe.
 */
using System.ServiceModel;

namespace SnapMgrContracts
{
    [ServiceContract]
    public interface ISubscriptionService
    {
        [OperationContract]
        void Subscribe();

        [OperationContract]
        void Unsubscribe();
    }
}

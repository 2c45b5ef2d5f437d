/*
 * WCF service contract with a single request/response operation, SDGetFCPInitiator.
 */
using System.ServiceModel;

namespace SMCoreContracts
{
    [ServiceContract]
    public interface IFCPManagement
    {
        [OperationContract]
        SDGetFCPInitiatorResponse SDGetFCPInitiator(SDGetFCPInitiatorRequest request);
    }
}

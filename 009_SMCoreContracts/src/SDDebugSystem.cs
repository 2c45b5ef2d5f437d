/*
 * WCF service contract exposing one request-response operation over its own request and response
 * message types.
 */
namespace SMCoreContracts {
    using SDDebugSystemContracts = SMCoreContracts;
    [System.ServiceModel.ServiceContractAttribute()]
    public interface SDDebugSystem {

        [System.ServiceModel.OperationContractAttribute()]
        SDDebugSystemContracts.SdBestPracticeResponse DebugBestPractice(SDDebugSystemContracts.SdBestPracticeRequest request);
    }
}

/*
 * Declares a WCF service contract with three shadow copy operations on CIFS shares, each sending
 * one request message and getting one response message back.
 */
namespace SMCoreContracts
{
    using System.ServiceModel;
    using System.Xml.Serialization;

    /// <summary>
    /// ServiceContract here and OperationContract on each method expose them through WCF.
    /// </summary>
    [ServiceContract]
    public interface SDCIFSShadowCopyManagement
    {
        [OperationContract]
        AddFilesToShadowCopyResponse AddFilesToShadowCopy(AddFilesToShadowCopyRequest request);

        [OperationContract]
        SaveCifsShadowCopySnapshotResponse SaveCifsShadowCopySnapshot(SaveCifsShadowCopySnapshotRequest request);

        [OperationContract]
        GetCifsShadowCopyEmsMessageResponse GetCifsShadowCopyEmsMessage(GetCifsShadowCopyEmsMessageRequest request);
    }
}

/*
 * WCF contract for VSS work, with twelve request/response operations. They cover snapshot create
 * and delete, target LUN create, query and delete, virtual disk enumeration, dataset attributes,
 * clone support checks and the VSS context. The callback contract makes it a duplex contract, so
 * the client must supply an IVSSBackupEventsConsumer to receive progress and ready calls.
 */
using System.ServiceModel;

namespace SMCoreContracts
{
    /// <summary>
    /// A callback contract needs a duplex-capable binding. The client must connect through an
    /// InstanceContext that wraps its consumer object.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IVSSBackupEventsConsumer))]
    public interface IVSSSupport
    {
        [OperationContract]
        SDCreateSnapshotResponse SDCreateSnapshot(SDCreateSnapshotRequest request);

        /// <summary>
        /// Declared as a separate operation with its own types, because WCF does not allow two
        /// operations with the same name in one contract.
        /// </summary>
        [OperationContract]
        SDCreateSnapshot1Response SDCreateSnapshot1(SDCreateSnapshot1Request request);

        [OperationContract]
        SDGetTargetLunInfoResponse SDGetTargetLunInfo(SDGetTargetLunInfoRequest request);

        [OperationContract]
        SDCreateTargetLunResponse SDCreateTargetLun(SDCreateTargetLunRequest request);

        [OperationContract]
        SDDeleteTargetLunResponse SDDeleteTargetLun(SDDeleteTargetLunRequest request);

        [OperationContract]
        SDDeleteSnapShotResponse SDDeleteSnapShot(SDDeleteSnapShotRequest request);

        [OperationContract]
        SDEnumVirtualDisksResponse SDEnumVirtualDisks(SDEnumVirtualDisksRequest request);

        [OperationContract]
        SDSetDatasetAttribResponse SDSetDatasetAttrib(SDSetDatasetAttribRequest request);

        [OperationContract]
        SDIsUnlockedCloneSupportedResponse SDIsUnlockedCloneSupported(SDIsUnlockedCloneSupportedRequest request);

        [OperationContract]
        SDGetVSSLunInfoResponse SDGetVSSLunInfo(SDGetVSSLunInfoRequest request);

        /// <summary>
        /// Named as a pair with SDResetVssContext; the contract itself sets no call order between
        /// them.
        /// </summary>
        [OperationContract]
        SDSetVssContextResponse SDSetVssContext(SDSetVssContextRequest request);

        [OperationContract]
        SDResetVssContextResponse SDResetVssContext(SDResetVssContextRequest request);
    }
}

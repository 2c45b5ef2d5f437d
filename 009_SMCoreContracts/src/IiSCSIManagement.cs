/*
 * WCF contract with four request/response operations for iSCSI: querying initiators and targets,
 * and connecting to and disconnecting from a target.
 */
using System.ServiceModel;

namespace SMCoreContracts
{
    [ServiceContract]
    public interface IiSCSIManagement
    {
        [OperationContract]
        SDGetiSCSIInitiatorResponse SDGetiSCSIInitiator(SDGetiSCSIInitiatorRequest request);

        [OperationContract]
        SDGetiSCSITargetResponse SDGetiSCSITarget(SDGetiSCSITargetRequest request);

        [OperationContract]
        SDConnectiSCSITargetResponse SDConnectiSCSITarget(SDConnectiSCSITargetRequest request);

        [OperationContract]
        SDDisconnectiSCSITargetResponse SDDisconnectiSCSITarget(SDDisconnectiSCSITargetRequest request);
    }
}

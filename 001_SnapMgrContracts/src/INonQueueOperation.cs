/*
 * A plain interface, not a WCF contract, through which an SMOperation's status, progress nodes and
 * messages are reported.
 */
namespace SnapMgrContracts
{
	public interface INonQueueOperation
	{
		void SetOperationStatus(SMOperation op);
		void RemoveProgressNode(SMOperation op);
		void AddProgressNode(SMOperation op);
		void CallbackMessage(SMOperation operation, string sMachineName, string sMessage);
        void CallbackMessage(SMOperation operation, SmEventMessage eventMessage);
    }


}

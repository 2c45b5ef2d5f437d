/*
 * Declares one operation that answers a can-execute request with a response.
 */
using SMCoreContracts;
namespace SnapMgrCoreService
    {
        public interface ICanExecute
        {
            SmCanExecuteResponse CanExecute(SmCanExecuteRequest request);
        }
    }

using SMCoreContracts;

namespace SnapMgrCoreService
{
    public partial class DoNotQueueBackupHandler
    {
        /// <summary>
        /// A backup refused for good is not run: the response only carries the job back.
        /// </summary>
        public SmResponse Execute(SmRequest request)
        {
            return new SmCreateBackupResponse { Job = request.Job };
        }
    }
}

/*
 * Declares two WCF contracts for reporting job progress. IJobStatus updates a job's status and
 * marks a job complete. IJobStatusUpdateService also creates tasks and subtasks and updates task
 * status. Every operation is an HTTP POST whose URI template is the operation name.
 */
using System.ServiceModel;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [ServiceContract]
    public interface IJobStatus
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateJobStatus", Method = "POST")]
        SmUpdateJobStatusResponse UpdateJobStatus(SmUpdateJobStatusRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "MarkJobComplete", Method = "POST")]
        SmResponse MarkJobComplete(SmMarkJobCompleteRequest request);
    }

    #region Job Status Service Interface.

    [ServiceContract]
    public interface IJobStatusUpdateService
    {
        [WebInvoke(UriTemplate = "/CreateTask", Method = "POST")]
        [OperationContract]
        SmCreateTaskResponse CreateTask(SmCreateTaskRequest request);

        [WebInvoke(UriTemplate = "/CreateSubTask", Method = "POST")]
        [OperationContract]
        SmCreateSubTaskResponse CreateSubTask(SmCreateSubTaskRequest request);

        /// <summary>
        /// This has the same name and the same request and response types as
        /// IJobStatus.UpdateJobStatus, but its template starts with a slash. A class that
        /// implements both interfaces can satisfy both members with one public method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/UpdateJobStatus", Method = "POST")]
        SmUpdateJobStatusResponse UpdateJobStatus(SmUpdateJobStatusRequest request);

        [WebInvoke(UriTemplate = "/UpdateTaskStatus", Method = "POST")]
        [OperationContract]
        SmUpdateTaskStatusResponse UpdateTaskStatus(SmUpdateTaskStatusRequest request);
    }
    #endregion
}

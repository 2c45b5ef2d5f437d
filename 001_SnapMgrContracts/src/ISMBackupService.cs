/*
 * Declares the WCF contract for backups. It covers creating, updating, listing, detailing and
 * deleting backups, listing backed-up resources, mounting and unmounting backups, registering,
 * reading and deleting mounts, and reading archived details. Each operation is a POST routed by a
 * URI template equal to the method name, with one request type in and one response type out.
 */
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Web;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [ServiceContract]
    public interface ISMBackupService
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "CreateBackup", Method = "POST")]
        SmCreateBackupResponse CreateBackup(SmCreateBackupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateBackup", Method = "POST")]
        SmUpdateBackupResponse UpdateBackup(SmUpdateBackupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetBackups", Method = "POST")]
        SmGetBackupResponse GetBackups(SmGetBackupRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetBackupDetails", Method = "POST")]
        SmGetBackupDetailsResponse GetBackupDetails(SmGetBackupDetailsRequest request);

        /// <summary>
        /// The method name is singular, but the request and response types are the plural
        /// SmDeleteBackups pair.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteBackup", Method = "POST")]
        SmDeleteBackupsResponse DeleteBackup(SmDeleteBackupsRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetBackedupResources", Method = "POST")]
        SmGetBackedupResourcesResponse GetBackedupResources(SmGetBackedupResourcesRequest request);

        /// <summary>
        /// MountBackup and UnmountBackup each have their own pair. RegisterMount, GetMount and
        /// DeleteMount below are separate routes working on mounts.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "MountBackup", Method = "POST")]
        SmMountResponse MountBackup(SmMountRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "UnmountBackup", Method = "POST")]
        SmUnmountResponse UnmountBackup(SmUnmountRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "RegisterMount", Method = "POST")]
        SmRegisterMountResponse RegisterMount(SmRegisterMountRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "GetMount", Method = "POST")]
        SmGetMountResponse GetMount(SmGetMountRequest request);

        [OperationContract]
        [WebInvoke(UriTemplate = "DeleteMount", Method = "POST")]
        SmDeleteMountResponse DeleteMount(SmDeleteMountRequest request);

        /// <summary>
        /// Here [WebInvoke] comes before [OperationContract]. Attribute order has no effect in C#,
        /// so this operation behaves like the others.
        /// </summary>
        [WebInvoke(UriTemplate = "GetArchivedDetails", Method = "POST")]
        [OperationContract]
        SmGetArchivedDetailsResponse GetArchivedDetails(SmGetArchivedDetailsRequest request);
    }
}

// Stand-in for the central management server that the Sm* commands call: the contract operations it
// does not serve (other Sm* commands, other host call-backs). Each throws NotSupportedException,
// which the caller receives as HTTP 500.
using System;
using System.Collections.Generic;
using SMCoreContracts;
using SMCoreContracts.Migration;
using SMCoreContracts.Storage;
using SnapMgrContracts;
using SnapMgrContracts.Contracts;

namespace SmServer
{
    public partial class SmServer
    {
        // IRbac
        public SmLoginResponse RecordLogin(SmLoginRequest request) { throw new NotSupportedException(); }
        public SmAddPermissionResponse AddPermission(SmAddPermissionRequest request) { throw new NotSupportedException(); }
        public SmModifyPermissionResponse ModifyPermission(SmModifyPermissionRequest request) { throw new NotSupportedException(); }
        public SmDeletePermissionResponse DeletePermission(SmDeletePermissionRequest request) { throw new NotSupportedException(); }
        public SmCreateRoleResponse CreateRole(SmCreateRoleRequest request) { throw new NotSupportedException(); }
        public SmModifyRoleResponse ModifyRole(SmModifyRoleRequest request) { throw new NotSupportedException(); }
        public SmIsOperationAuthorizedResponse IsOperationAuthorized(SmIsOperationAuthorizedRequest request) { throw new NotSupportedException(); }
        public SmIsObjectAuthorizedResponse IsObjectAuthorized(SmIsObjectAuthorizedRequest request) { throw new NotSupportedException(); }
        public SmGetObjectPermissionsResponse GetObjectPermissions(SmGetObjectPermissionsRequest request) { throw new NotSupportedException(); }
        public SmGetObjectAssignedUsersResponse GetObjectAssignedUsers(SmGetObjectAssignedUsersRequest request) { throw new NotSupportedException(); }
        public SmCreateTenantResponse CreateTenant(SmCreateTenantRequest request) { throw new NotSupportedException(); }
        public SmDeleteTenantResponse DeleteTenant(SmDeleteTenantRequest request) { throw new NotSupportedException(); }
        public SmModifyTenantResponse ModifyTenant(SmModifyTenantRequest request) { throw new NotSupportedException(); }
        public SmAddUserToTenantResponse AddUserToTenant(SmAddUserToTenantRequest request) { throw new NotSupportedException(); }
        public SmGetTenantResponse GetTenant(SmGetTenantRequest request) { throw new NotSupportedException(); }
        public Boolean IsUserAuthorized(SmUserOperationContext request) { throw new NotSupportedException(); }
        public SmGetGroupsByDomainResponse GetGroupsByDomain(SmGetGroupsByDomainRequest request) { throw new NotSupportedException(); }
        public SmGetUsersByDomainResponse GetUsersByDomain(SmGetUsersByDomainRequest request) { throw new NotSupportedException(); }
        public SmCopyRoleResponse CopyRole(SmCopyRoleRequest request) { throw new NotSupportedException(); }
        public SmValidateUserAuthResponse ValidateUserRequest(SmValidateUserAuthRequest request) { throw new NotSupportedException(); }
        // ISMHostService
        public SmGetHostResponse GetHostClusterMembers(SmGetHostRequest request) { throw new NotSupportedException(); }
        public SmCheckLicenseKeyResponse GetLicenseKeyStatus(SmCheckLicenseKeyRequest request) { throw new NotSupportedException(); }
        public SmGetHostNamesResponse GetHostNames(SmGetHostNamesRequest request) { throw new NotSupportedException(); }
        public SmGetVersionResponse GetVersion(SmGetVersionRequest request) { throw new NotSupportedException(); }
        // ISMHostGroupService
        public SmRegisterHostGroupResponse RegisterHostGroup(SmRegisterHostGroupRequest request) { throw new NotSupportedException(); }
        public SmModifyHostGroupResponse ModifyHostGroup(SmModifyHostGroupRequest request) { throw new NotSupportedException(); }
        public SmGetHostGroupResponse GetHostGroups(SmGetHostGroupRequest request) { throw new NotSupportedException(); }
        public SmUnRegisterHostGroupResponse UnRegisterHostGroup(SmUnRegisterHostGroupRequest request) { throw new NotSupportedException(); }
        // ISMPolicy
        public List<SmKeyValue> GetAttachedPolicy() { throw new NotSupportedException(); }
        public SmGetPolicyNamesResponse GetPolicyNames(SmGetPolicyNamesRequest request) { throw new NotSupportedException(); }
        public SmGetPolicyNamesByTypeResponse GetPolicyNamesByType(SmGetPolicyNamesByTypeRequest request) { throw new NotSupportedException(); }
        public List<SmKeyValue> GetPolicyDetails(Int64 Id, String name, String type) { throw new NotSupportedException(); }
        // IProtectionGroup
        public SmDetachPolicyResponse DetachPolicy(SmDetachPolicyRequest request) { throw new NotSupportedException(); }
        public SmGetDatasetJobDetailsResponse GetDatasetJobDetails(SmGetDatasetJobDetailsRequest request) { throw new NotSupportedException(); }
        public SmSetSchedulerTaskActionResponse SchedulerTaskAction(SmSetSchedulerTaskActionRequest request) { throw new NotSupportedException(); }
        public List<SmKeyValue> GetDataSetNames(SmRequest request) { throw new NotSupportedException(); }
        public SmGetDataSetLiteResponse GetDataSetLite(SmGetDataSetLiteRequest request) { throw new NotSupportedException(); }
        public SmCopySchedulesResponse CopySchedules(SmCopySchedulesRequest request) { throw new NotSupportedException(); }
        // ISMBackupService
        public SmGetBackupDetailsResponse GetBackupDetails(SmGetBackupDetailsRequest request) { throw new NotSupportedException(); }
        public SmGetBackedupResourcesResponse GetBackedupResources(SmGetBackedupResourcesRequest request) { throw new NotSupportedException(); }
        public SmMountResponse MountBackup(SmMountRequest request) { throw new NotSupportedException(); }
        public SmUnmountResponse UnmountBackup(SmUnmountRequest request) { throw new NotSupportedException(); }
        public SmRegisterMountResponse RegisterMount(SmRegisterMountRequest request) { throw new NotSupportedException(); }
        public SmGetMountResponse GetMount(SmGetMountRequest request) { throw new NotSupportedException(); }
        public SmDeleteMountResponse DeleteMount(SmDeleteMountRequest request) { throw new NotSupportedException(); }
        // ISmBackupRepository
        public SmRegisterSchemaResponse RegisterSchema(SmRegisterSchemaRequest request) { throw new NotSupportedException(); }
        // ISMRestoreService
        public SmRestoreFileResponse RestoreFile(SmRestoreFileRequest request) { throw new NotSupportedException(); }
        // ISMCloneManagementService
        public SmGetCloneByObjectResponse GetCloneByObject(SmGetCloneByObjectRequest request) { throw new NotSupportedException(); }
        // ISMVericationMgtService
        public SmRegisterVerifyResultResponse RegisterVerificationResults(SmRegisterVerifyResultRequest request) { throw new NotSupportedException(); }
        // ISMDiscoveryService
        public SmDiscoverPluginResponse DiscoverPlugin(SmDiscoverPluginRequest request) { throw new NotSupportedException(); }
        public SmDiscoverAllPluginsResponse DiscoverAllPlugins(SmDiscoverPluginRequest request) { throw new NotSupportedException(); }
        public SmGetAppResourcesResponse GetAppResources(SmGetAppResourcesRequest request) { throw new NotSupportedException(); }
        public SmGetResourceDetailsResponse GetResourceDetails(SmGetResourceDetailsRequest request) { throw new NotSupportedException(); }
        public SmDiscoverSnapshotsResponse DiscoverSnapshots(SmDiscoverSnapshotsRequest request) { throw new NotSupportedException(); }
        public SmGetDirectoriesResponse GetDirectories(SmGetDirectoriesRequest request) { throw new NotSupportedException(); }
        // IPlugin
        public InstallPluginResponse InstallPlugin(InstallPluginRequest request) { throw new NotSupportedException(); }
        public SmGetHostPluginStatusResponse GetHostPluginStatus(SmGetHostPluginStatusRequest request) { throw new NotSupportedException(); }
        public SmSetHostPluginStatusResponse SetHostPluginStatus(SmSetHostPluginStatusRequest request) { throw new NotSupportedException(); }
        public SmGetPluginFromNOWResponse GetPluginFromNOW(SmGetPluginFromNOWRequest request) { throw new NotSupportedException(); }
        public SmGetPluginEULAFromNOWResponse GetPluginEULAFromNOW(SmGetPluginEULAFromNOWRequest request) { throw new NotSupportedException(); }
        public SmPublishPluginPackageResponse PublishPluginPackage(SmPublishPluginPackageRequest request) { throw new NotSupportedException(); }
        public SmSetSyncCFScheduleResponse SetSyncCFSchedule(SmSetSyncCFScheduleRequest request) { throw new NotSupportedException(); }
        public SmGetSyncCFScheduleResponse GetSyncCFSchedule(SmGetSyncCFScheduleRequest request) { throw new NotSupportedException(); }
        public SmGetPluginInfoResponse GetBasicPluginInfo(SmGetPluginInfoRequest request) { throw new NotSupportedException(); }
        // ISMStorageService
        public List<SmKeyValue> GetStorageNames(SmRequest request) { throw new NotSupportedException(); }
        public SDGetLunInfoResponse GetSANStorageInfo(SDGetLunInfoRequest request) { throw new NotSupportedException(); }
        public SDGetStorageResponse GetNASStorageInfo(SDGetStorageRequest request) { throw new NotSupportedException(); }
        // ISMReportService
        // IHypervisor
        SmDiscoverResourcesResponse IHypervisor.DiscoverResources(SmDiscoverResourcesRequest request) { throw new NotSupportedException(); }
        public SmGetMetadataResponse GetBackupMetadata(SmGetMetadataRequest request) { throw new NotSupportedException(); }
        public SmPreRestoreResponse PreRestore(SmPreRestoreRequest request) { throw new NotSupportedException(); }
        public SmRestoreResponse Restore(SmRestoreRequest request) { throw new NotSupportedException(); }
        public SmPostRestoreResponse PostRestore(SmPostRestoreRequest request) { throw new NotSupportedException(); }
        SmCreateCloneResponse IHypervisor.CreateClone(SmCreateCloneRequest request) { throw new NotSupportedException(); }
        SmDeleteCloneResponse IHypervisor.DeleteClone(SmDeleteCloneRequest request) { throw new NotSupportedException(); }
        public SmGetHostInfoResponse GetHostInfo(SmGetHostInfoRequest request) { throw new NotSupportedException(); }
        public SmCanCloneResponse CanClone(SmCreateCloneRequest request) { throw new NotSupportedException(); }
        public SmReleaseCloneLockResponse ReleaseCloneLock(SmReleaseCloneLockRequest request) { throw new NotSupportedException(); }
        // ISMMigrationService
        public SmCanPluginMigrateResponse CanPluginMigrate(SmCanPluginMigrateRequest request) { throw new NotSupportedException(); }
        public SmGetProposedMigrationResponse GetProposedMigration(SmGetProposedMigrationRequest request) { throw new NotSupportedException(); }
        public SmConfirmPolicyResponse ConfirmPolicy(SmConfirmPolicyRequest request) { throw new NotSupportedException(); }
        public SmConfirmDatasetResponse ConfirmDataset(SmConfirmDatasetRequest request) { throw new NotSupportedException(); }
        public SmCompleteMigrationResponse CompleteMigration(SmCompleteMigrationRequest request) { throw new NotSupportedException(); }
        // IJobManagement
        public CreateJobResponse CreateJob(CreateJobRequest request) { throw new NotSupportedException(); }
        public JobStatusResponse GetJobStatus(JobStatusRequest request) { throw new NotSupportedException(); }
        public SmCancelJobResponse CancelJob(SmCancelJobRequest request) { throw new NotSupportedException(); }
        public SmRestartJobResponse RestartJob(SmRestartJobRequest request) { throw new NotSupportedException(); }
    }
}

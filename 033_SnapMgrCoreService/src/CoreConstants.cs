using System;
using SnapMgrContracts;

namespace SnapMgrCoreService
{
    /// <summary>
    /// The HTTP method that the service's REST calls use.
    /// </summary>
    public static class Constants
    {
        public const string HTTP_POST = "POST";
    }

    /// <summary>
    /// The name by which a host addresses itself.
    /// </summary>
    public static class SMConstants
    {
        public const string LocalHost = "localhost";
    }

    /// <summary>
    /// Result codes of the clone steps, as SMResult reads them: 0 is success.
    /// </summary>
    public enum eCommonStatus
    {
        FAULT = -1,
        SUCCESS = 0
    }
}

namespace SnapMgrCoreService.Workflows
{
    /// <summary>
    /// Keys under which the backup steps pass their results to each other in the workflow
    /// context.
    /// </summary>
    public static class WorkflowKeys
    {
        public const string DiscoverResourcesKey = "DISCOVER_RESOURCES";
        public const string DiscoverResourcesStorageFootprintKey = "DISCOVER_RESOURCES_STORAGEFOOTPRINT";
        public const string JobFailed = ApplicationTypeConstants.JOB_FAILED;
        public const string GetMetadata = ApplicationTypeConstants.GET_METADATA;
    }

    /// <summary>
    /// Keys under which the clone steps pass their results to each other in the workflow context.
    /// </summary>
    public static class WorkflowContextParamName
    {
        public const string RESOURCES_TOMOUNT = ApplicationTypeConstants.RESOURCES_TOMOUNT;
        public const string STORAGEFOOTPRINT_CLONE = ApplicationTypeConstants.STORAGEFOOTPRINT_CLONE;
        public const string SNAPSHOT_RESOURCES_TO_CLONE = ApplicationTypeConstants.SNAPSHOT_RESOURCES_TO_CLONE;
        public const string SNAPSHOT_TO_CLONE = ApplicationTypeConstants.SNAPSHOT_TO_CLONE;
        public const string STORAGE_FOOTPRINT_CLONE = ApplicationTypeConstants.STORAGE_FOOTPRINT_CLONE;
        public const string CLONE = ApplicationTypeConstants.CLONE;
    }
}

namespace SnapMgrCoreService.Workflows.Activities
{
    /// <summary>
    /// Marks a class as a workflow step.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
    }
}

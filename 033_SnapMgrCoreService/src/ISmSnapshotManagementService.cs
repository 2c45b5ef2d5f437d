namespace SnapMgrCoreService
{
    /// <summary>
    /// The SMCore snapshot service; its operations are those of SDSnapshotManagement.
    /// </summary>
    public interface ISmSnapshotManagementService
    {
    }
}

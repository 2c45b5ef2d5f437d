/*
 * Lists three status update modes: synchronous, none and asynchronous.
 */
namespace SnapMgrCoreService
{
    public enum UpdateStatusMode
    {
            UpdateSync,
            NoUpdate,
            UpdateAsync
    }
}

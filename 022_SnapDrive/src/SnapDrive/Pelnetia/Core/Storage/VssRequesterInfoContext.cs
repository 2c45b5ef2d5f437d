/*
 * Shares VSS requester state through static fields. CanSupportCloneFromAFS returns true only when
 * the snapshot name matches the stored GUID, ignoring case, and the requester is Afs.
 */
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
  public static class VssRequesterInfoContext
  {
    public static VssRequesterInfo m_VSSRequesterInfo;

    public static bool CloneFromAFS = false;

    public static bool CanSupportCloneFromAFS(string snapshotName)
    {
      if ((string.Compare(snapshotName, m_VSSRequesterInfo.szVssGuid, true) == 0) && (m_VSSRequesterInfo.VssRequestor == VssRequester.Afs))
        return true;

      return false;
    }
  }
}

using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Microsoft.Win32;
using System.Resources;
using SnapMgrContracts;
using SmPSSnapin;

namespace SnapManager.PSModule
{
    #region CmdLetForRepositoryMgmt

    #region Utility

    /// <summary>
    /// This Enum defines possible value for type of storage 
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Numeric values are explicit so stored or transmitted integers keep their meaning if
        /// members are reordered.
        /// </summary>
        SAN = 0,
        NAS = 1,
        NONE = 2
    }
    #endregion
    #endregion
}

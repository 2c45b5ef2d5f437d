using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Microsoft.Win32;
using System.Resources;
using SnapMgrContracts;

namespace SmPSSnapin
{
    #region Utility

    /// <summary>
    /// This Enum is separate for scheduler
    /// It has the value which can be passed by user 
    /// So the client can use this value in both PowerShell and GUI mode
    /// </summary>
    public enum RepositoryMgmtSmSchedulerType
    {
        /// <summary>
        /// Values start at 1, so a default 0 matches no schedule type and can be detected as unset.
        /// </summary>
        OneTime = 1,
        Hourly = 2,
        Daily = 3,
        Weekly = 4,
        Monthly = 5
    }

    #endregion 
}

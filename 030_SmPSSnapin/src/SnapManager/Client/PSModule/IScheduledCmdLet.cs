/*
 * Declares the settings a cmdlet carries for a scheduled run: a scheduled flag, cluster name, base
 * URL, NLB-host flag and schedule name.
 */
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Microsoft.Win32;
using System.Resources;
using SnapMgrContracts;
using SmPSSnapin;

namespace SnapManager.Client.PSModule
{
    public interface IScheduledCmdLet
    {
        bool IsScheduled { get; set; }
        string ClusterName { get; set; }
        string SMSBaseUrl { get; set; }
        bool IsNLBHost { get; set; }
        string ScheduleName { get; set; }
    }
}

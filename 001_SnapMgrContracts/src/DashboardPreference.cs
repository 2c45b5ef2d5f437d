/*
 * Describes one dashboard panel setting (which panel, its group, a name and whether it shows) and
 * turns the panel and group enum values into display text. Both extension methods are plain
 * switches, and any value they do not list maps to "Unknown".
 */
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmDashboardPreference
    {
        public SmDashboardPanel Panel { get; set; }

        public SmDashboardPanelGroup PanelGroup { get; set; }

        public string PanelName { get; set; }

        public bool IsVisible { get; set; }

        public SmDashboardPreference() {}
    }

    public static class DashboardExtensions
    {
        /// <summary>
        /// Maps each listed SmDashboardPanel value to a fixed label. For example, CloneStatus gives
        /// "Clone", while a value cast from an unlisted integer falls to default and gives
        /// "Unknown".
        /// </summary>
        public static string GetPanelName(this SmDashboardPanel panel)
        {
            switch (panel)
            {
                case SmDashboardPanel.HostStatus:
                    return "Host";
                case SmDashboardPanel.BackupStatus:
                    return "Backup";
                case SmDashboardPanel.RestoreStatus:
                    return "Restore";
                case SmDashboardPanel.DbArchivalStatus:
                    return "Database SnapVault Summary";
                case SmDashboardPanel.DbProtectionStatus:
                    return "Database Protection Summary";
                case SmDashboardPanel.CloneStatus:
                    return "Clone";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Only Framework and SMSQL have labels here. Every other SmDashboardPanelGroup value,
        /// including one cast from an unlisted integer, returns "Unknown".
        /// </summary>
        public static string GetPanelGroupName(this SmDashboardPanelGroup panelGroup)
        {
            switch (panelGroup)
            {
                case SmDashboardPanelGroup.Framework:
                    return "SnapCenter";
                case SmDashboardPanelGroup.SMSQL:
                    return "Plug-in for SQL Server";
                default:
                    return "Unknown";
            }
        }
    }
}

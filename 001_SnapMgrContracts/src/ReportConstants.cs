/*
 * Names the report share, its description and the Backup, Restore and Config subfolders, as static
 * strings that any code may reassign.
 */
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SnapMgrContracts
{
    public static class ReportConstants
    {
        public static string _reportShare = "SMReports"; 
        public static string reportRemark = "Share for the SnapManager Report";
        public static string _backup_report_directory = "Backup";
        public static string _restore_report_directory = "Restore"; 
        public static string _config_report_directory = "Config"; 
    }
}

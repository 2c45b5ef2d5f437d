/*
 * Six operation names held in reassignable static fields. Each value is its member name without
 * the leading underscore.
 */
namespace SnapMgrContracts
{
    public static class SmOpTypes
    {
        public static string _backup = "backup"; 
        public static string _restore = "restore";
        public static string _config = "config";
        public static string _delete = "delete";
        public static string _debug = "debug"; 
        public static string _allreports = "allreports"; 
    }
}

/*
 * Five lowercase name strings held in public static fields, which any code can reassign at run
 * time.
 */
namespace SnapMgrContracts
{
    public static class OpTempdata
    {
        public static string _reportcreated = "reportcreated";
        public static string _repornamefilter = "reportnamefilter";
        public static string _repordaysfilter = "reportdaysfilter";
        public static string _repordetailed = "reportdetailed";
        public static string _vmlastresult = "vmlastresult";
    }
}

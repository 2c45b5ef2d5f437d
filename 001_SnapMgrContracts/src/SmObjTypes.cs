/*
 * Holds two shared object-type tag strings, "pg" and "vm".
 */
namespace SnapMgrContracts
{
    public static class SmObjTypes
    {
        public static string _pg = "pg";
        public static string _hvvm = "vm";
    }

}

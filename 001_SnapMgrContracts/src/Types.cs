/*
 * Four type tag strings held in reassignable static fields, each equal to its member name minus
 * the leading underscore.
 */
namespace SnapMgrContracts
{
    public static class Types
    {
        public static string _str = "str";
        public static string _int = "int";
        public static string _datetime = "datetime";
        public static string _bool = "bool";
    }
}

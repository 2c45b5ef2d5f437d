/*
 * Default host name and port string that PortHelper falls back on.
 */
using System.Xml.Serialization;
using SMCoreContracts;
using SnapMgrContracts;


namespace SnapMgrContracts
{
    public class PortConstants
    {
        public static string LOCALHOST = "localhost";
        public static string DEFAULTPORT = "808";
    }
}

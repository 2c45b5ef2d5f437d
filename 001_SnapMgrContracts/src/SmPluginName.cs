/*
 * Plug-in code strings held in public, static, non-readonly fields shared across the process.
 * Reading SmPluginName.SQL gives "SMSQL", and any assignment changes the value for every reader.
 */
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmPluginName
    {
        [DataMember]
        public static string HyperV = "SMHV";
        [DataMember]
        public static string SQL = "SMSQL";
        [DataMember]
        public static string Exchange = "SME";
        [DataMember]
        public static string Oracle = "SMO";
        [DataMember]
        public static string Unix = "SnapDriveUnix";
        [DataMember]
        public static string SnapDriveWindows = "SnapDriveWindows";
        [DataMember]
        public static string VSC = "datastore";
    }
}

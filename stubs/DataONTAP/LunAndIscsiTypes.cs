// Stand-in for the ONTAP PowerShell toolkit: the LUN and iSCSI session types that the SnapDrive
// core's LUN provider reads from the *-NcLun*, Get-NcLunMap*, Get-NcLunAttribute and
// Get-NcIscsiSession commands.
namespace DataONTAP.C.Types.Lun
{
    public partial class LunInfo
    {
        public long? Size { get; set; }
        public string SerialNumber { get; set; }
        public bool? Online { get; set; }
        public string Protocol { get; set; }
        public string Vserver { get; set; }
        public string Volume { get; set; }
        public string Qtree { get; set; }
        public string Uuid { get; set; }
    }

    public class LunMapInfo : DataONTAP.C.Types.NcObject
    {
        public string Path { get; set; }
        public string Vserver { get; set; }
        public string InitiatorGroup { get; set; }
        public string InitiatorGroupUuid { get; set; }
        public int? LunId { get; set; }
        public string LunUuid { get; set; }
    }

    public class LunAttributeInfo : DataONTAP.C.Types.NcObject
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}

namespace DataONTAP.C.Types.Iscsi
{
    public class IscsiSessionListEntryInfo : DataONTAP.C.Types.NcObject
    {
        public string Vserver { get; set; }
        public string InitiatorNodename { get; set; }
    }
}

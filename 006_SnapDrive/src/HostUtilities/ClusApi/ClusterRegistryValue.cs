/*
 * Holds one enumerated value: its name, type and type-dependent data.
 */
namespace SnapDrive.HostUtilities.ClusApi
{
    public class ClusterRegistryValue
    {
        public string Name;
        public ClusterRegistryDataType DataType;
        public object Value;
    }
}

/*
 * A non-service interface with two string-keyed indexers, chosen by argument count.
 */
using SMCoreContracts;

namespace SnapMgrContracts
{
    public interface ISmContext
    {
        SmKeyValue this[string key] { get; set; }
        string this[string key, string strType] { get; set; }
    }
}

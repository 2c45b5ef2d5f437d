/*
 * Pairs a plugin type id with its SmPluginCode and a display name as a serializable contract.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmPluginType
    {
          #region ContractProperty

        [DataMember]
        public long PluginTypeId { get; set; }
        [DataMember]
        public SmPluginCode PluginCode { get; set; }
        [DataMember]
        public string PluginName { get; set; }
        #endregion

    }
}

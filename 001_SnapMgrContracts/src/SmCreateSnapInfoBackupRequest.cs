/*
 * Request contract carrying one SmObject and one SmOperationData, each exposed through a property
 * over its serialized field.
 */
using SMCoreContracts;
using System.Runtime.Serialization;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmCreateSnapInfoBackupRequest : SmRequest
    {
        [DataMember]
        protected SmObject appObject;
        [DataMember]
        protected SmOperationData m_OperationData = new SmOperationData();

        public SmObject AppObject { get { return appObject; } set { appObject = value; } }
        public SmOperationData Data
        {
            get { return m_OperationData; }
            set { m_OperationData = value; }
        }
    }
}

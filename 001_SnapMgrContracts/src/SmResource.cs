/*
 * Generic SmObject wrapper that carries a typed Resource. The name-and-type constructor forwards
 * to SmObject and leaves Resource at default(T), which is null for reference types.
 */
using System.Runtime.Serialization;
using SMCoreContracts;

namespace SnapMgrContracts
{
    [DataContract]
    public class SmResource<T> : SmObject
    {
        [DataMember]
        public T Resource { get; set; }

        public SmResource()
        {
        }

        public SmResource(string strName, string strType)
            : base(strName, strType)
        {
        }

        public SmResource(T resource)
        {
            Resource = resource;
        }

    }
}

/*
 * Wraps a list of SmObject for XML serialization. XmlElement makes each item a repeated smobj
 * element with no enclosing list element.
 */
using SMCoreContracts;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SnapMgrContracts
{
    public class SmObjectCollection
    {
        [XmlElement("smobj")]
        public List<SmObject> objects = new List<SmObject>();

        public SmObjectCollection()
        {}

        public SmObjectCollection(List<SmObject> lstObj)
        {
            // Stores the caller's list reference, so later changes through either reference are
            // shared, and a null argument leaves objects null.
            objects = lstObj;
        }
    }
}

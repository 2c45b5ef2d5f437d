/*
 * Converts DataONTAP portset records into PortSet objects, copying the name, type, port list,
 * initiator groups and port total. GetPortSetsInfo maps a whole sequence through GetPortSetInfo.
 */
using DataONTAP.C.Types.Portset;
using SMCoreContracts;
using System.Collections.Generic;
using System.Linq;

namespace SnapDrive.Pelnetia.Core.Storage
{
    public class PortSetManagementHelper
    {
        public static PortSet GetPortSetInfo(PortsetInfo portsetInfo)
        {
            PortSet portSet = new PortSet();

            // A null record still yields a PortSet with default values, so this method never
            // returns null.
            if (portsetInfo != null)
            {
                portSet.PortSetName = portsetInfo.PortsetName as string;
                portSet.PortSetType = portsetInfo.PortsetType as string;

                if (portsetInfo.PortsetPortInfo != null)
                {
                    // ToList copies the sequence into a new list. A null sequence leaves the field
                    // unset instead of failing.
                    portSet.PortSetPortInfo = portsetInfo.PortsetPortInfo.ToList();
                }

                if (portsetInfo.InitiatorGroupInfo != null)
                {
                    portSet.InitiatorGroupInfo = portsetInfo.InitiatorGroupInfo.ToList();
                }

                portSet.PortSetPortTotal = (int)portsetInfo.PortsetPortTotal;
            }

            return portSet;
        }

        public static List<PortSet> GetPortSetsInfo(IEnumerable<PortsetInfo> output)
        {
            List<PortSet> portSetList = new List<PortSet>();
            // A null output gives an empty list. Null entries inside it become default PortSet
            // objects, so the result has one element per input entry.
            if (output != null)
            {
                foreach (PortsetInfo portsetInfo in output)
                {
                    portSetList.Add(PortSetManagementHelper.GetPortSetInfo(portsetInfo));
                }
            }

            return portSetList;
        }
    }
}

/*
 * Converts the storage library's initiator group records into the IGroup contract type, copying
 * each field and flattening the initiator entries into a list of names. GetIgroups maps a whole
 * sequence by calling GetIgroup on each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.Igroup;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Core.Storage
{
    internal class IgroupManagementHelper
    {
        /// <summary>
        /// Get igroups
        /// </summary>
        /// <param name="iGroupList"></param>
        /// <returns></returns>
        public static List<IGroup> GetIgroups(IEnumerable<InitiatorGroupInfo> iGroupList)
        {
            // A null or empty input returns null rather than an empty list, so callers must check
            // for null.
            if (iGroupList == null || iGroupList.Count() <= 0)
            {
                return null;
            }
            List<IGroup> iGroups = new List<IGroup>();
            foreach (InitiatorGroupInfo iGroupInfo in iGroupList)
            {
                // A null entry in the input turns into a null element in the result list.
                iGroups.Add(GetIgroup(iGroupInfo));
            }
            return iGroups;
        }

        /// <summary>
        /// Get igroup
        /// </summary>
        /// <param name="iGroupInfo"></param>
        /// <returns></returns>
        public static IGroup GetIgroup(InitiatorGroupInfo iGroupInfo)
        {
            if (iGroupInfo == null)
            {
                return null;
            }
            IGroup iGroup = new IGroup();
            iGroup.InitiatorGroupAluaEnabled = iGroupInfo.InitiatorGroupAluaEnabled;
            iGroup.InitiatorGroupName = iGroupInfo.InitiatorGroupName as string;
            iGroup.InitiatorGroupOsType = iGroupInfo.InitiatorGroupOsType as string;
            iGroup.InitiatorGroupPortsetName = iGroupInfo.InitiatorGroupPortsetName as string;
            iGroup.InitiatorGroupThrottleBorrow = iGroupInfo.InitiatorGroupThrottleBorrow;
            // The value is boxed to object and then unboxed as long.
            iGroup.InitiatorGroupThrottleReserve = (long)(object)iGroupInfo.InitiatorGroupThrottleReserve;
            iGroup.InitiatorGroupType = iGroupInfo.InitiatorGroupType as string;
            iGroup.InitiatorGroupUsePartner = iGroupInfo.InitiatorGroupUsePartner;
            iGroup.InitiatorGroupUuid = iGroupInfo.InitiatorGroupUuid as string;
            iGroup.InitiatorGroupVsaEnabled = iGroupInfo.InitiatorGroupVsaEnabled;
            // Initiators is always a non-null list, empty when the record has no initiators, so
            // callers can run set operations on it without a null check.
            iGroup.Initiators = new List<string>();
            if (iGroupInfo.Initiators != null && iGroupInfo.Initiators.Count() > 0)
            {
                foreach (DataONTAP.C.Types.Igroup.InitiatorInfo iGroupInitiatorInfo in iGroupInfo.Initiators)
                {
                    // Each initiator contributes only its name, and the rest of its fields are
                    // dropped.
                    iGroup.Initiators.Add(iGroupInitiatorInfo.InitiatorName as string);
                }
            }
            return iGroup;
        }
    }
}

/*
 * Converts storage-layer initiator group records (listing entries and create-call output) into
 * IGroup contract objects. GetIgroups maps each listing entry through the single-record GetIgroup
 * overload, and the create-output overload builds its result from the per-initiator rows instead.
 */
using SMCoreContracts;
using System;
using System.Linq;
using System.Collections.Generic;
using SnapDrive.Pelnetia.Common.Logging;
using System.Diagnostics.CodeAnalysis;

namespace SnapDrive.Pelnetia.Core.Storage
{
    [ExcludeFromCodeCoverage]
    public static class FlashRayIgroupManagementHelper
    {
        public static List<IGroup> GetIgroups(IEnumerable<iGroupInfoType> iGroupList)
        {
            // A null or empty source gives null rather than an empty list, so callers must test
            // for null before enumerating the result.
            if (null == iGroupList || iGroupList.Count() <= 0)
            {
                return null;
            }
            List<IGroup> igroupList = new List<IGroup>();
            foreach (iGroupInfoType iGroupInfo in iGroupList)
            {
                // A null element in the source becomes a null entry in the result, because
                // GetIgroup returns null for null input.
                igroupList.Add(GetIgroup(iGroupInfo));
            }
            return igroupList;
        }

        public static IGroup GetIgroup(iGroupInfoType iGroupInfo)
        {
            if (null == iGroupInfo)
            {
                return null;
            }
            IGroup iGroup = new IGroup();
            iGroup.InitiatorGroupName = iGroupInfo.name;
            iGroup.InitiatorGroupOsType = iGroupInfo.ostype.ToString();
            iGroup.InitiatorGroupUuid = iGroupInfo.uuid;
            // Initiators is always a non-null list, left empty when the source has no initiators,
            // so consumers can enumerate it without a null check.
            iGroup.Initiators = new List<string>();
            if (null != iGroupInfo.initiators && iGroupInfo.initiators.Count() > 0)
            {
                foreach (string initiator in iGroupInfo.initiators)
                {
                    iGroup.Initiators.Add(initiator);
                }
            }
            return iGroup;
        }

        public static IGroup GetIgroup(iGroupCreateOutputType iGroupCreateOutput)
        {
            if (null == iGroupCreateOutput || null == iGroupCreateOutput.initiatorsinfo)
            {
                return null;
            }
            // The group name comes from the igroup field of the first initiator row, or an empty
            // string when there are no rows; the OS type is not set here. For example, rows (ig1,
            // initA) and (ig1, initB) give name "ig1" and initiators [initA, initB].
            return new IGroup
            {
                InitiatorGroupName = iGroupCreateOutput.initiatorsinfo.Count() > 0 ? iGroupCreateOutput.initiatorsinfo.First().igroup : string.Empty,
                InitiatorGroupUuid = iGroupCreateOutput.uuid,
                Initiators = iGroupCreateOutput.initiatorsinfo.Select(initiatorInfo => initiatorInfo.initiator).ToList()
            };
        }
    }
}

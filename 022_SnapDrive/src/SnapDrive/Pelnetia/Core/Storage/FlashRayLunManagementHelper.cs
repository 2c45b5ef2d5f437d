/*
 * Converts FlashRay LUN records and LUN-mapping records into the shared LunBaseType and LunMapping
 * contracts. Each list method calls the matching single-item converter for every element. The LUN
 * path catches and logs conversion errors, so its callers receive an object or a list in those
 * cases. The mapping path has no catch, so any exception reaches the caller, including one caused
 * by a null input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMCoreContracts;
using System.Diagnostics.CodeAnalysis;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Core.Storage
{
    /// This class is responsible for providing lun management implementation when data contract is differnet
    /// for various storage system. 
    /// The interface LunManagementServiceProvider should be implemented for various storage system and
    /// this helper class should be used inside for Data contract conversion.
    [ExcludeFromCodeCoverage]
    public class FlashRayLunManagementHelper
    {
        public static LunBaseType GetLunInfo(lunInfoType lunInfo)
        {
            LunBaseType lunResult = new LunBaseType();

            try
            {
                // A null lunInfo gives back an empty LunBaseType, not null.
                if (lunInfo != null)
                {
                    lunResult.LunPath = lunInfo.name;

                    // Only the first igroup is kept; when there are none, IGroupName stays unset.
                    if (lunInfo.igroups != null && lunInfo.igroups.Count() > 0)
                    {
                        lunResult.IGroupName = lunInfo.igroups[0];
                    }

                    lunResult.SerialNumber = lunInfo.serial;
                    lunResult.Size = (ulong)lunInfo.size;
                    // Parsing ignores case, so an adminstate that differs from a LunStatus name
                    // only in letter case still converts. Text that matches no name throws; the
                    // catch logs it, Status and uuid keep their defaults, and the fields set
                    // before this line stay filled.
                    lunResult.Status = (LunStatus)Enum.Parse(typeof(LunStatus),
                        lunInfo.adminstate.ToString(),true);
                    lunResult.uuid = lunInfo.uuid;
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("GetLunInfo conversion error", ex);
            }

            return lunResult;
        }

        public static List<LunBaseType> GetLunInfoList(IEnumerable<lunInfoType> lunInfoList, string storageSystem)
        {
            List<LunBaseType> serverLunList = new List<LunBaseType>();

            try
            {
                // A null or empty input returns an empty list. GetLunInfo always returns an
                // object, so every element produces exactly one entry, with storageSystem stamped
                // as its FilerName.
                if (lunInfoList != null && lunInfoList.Count() > 0)
                {
                    foreach (lunInfoType lunInfo in lunInfoList)
                    {
                        LunBaseType lunResult = GetLunInfo(lunInfo);

                        if (lunResult != null)
                        {
                            lunResult.FilerName = storageSystem;
                            serverLunList.Add(lunResult);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError("GetLunInfoList conversion error", ex);
            }

            return serverLunList;
        }

        /// <summary>
        /// lunInfo must not be null, because its fields are read directly with no guard.
        /// </summary>
        public static LunMapping GetLunMappingInfo(lunMapInfoType lunInfo)
        {
            LunMapping result = new LunMapping() { InitiatorGroup = lunInfo.igroupname, LunId = lunInfo.lunid, Path = lunInfo.lunname };
            return result;
        }

        public static List<LunMapping> GetLunMappingInfoList(IEnumerable<lunMapInfoType> lunMapInfoList)
        {
            List<LunMapping> serverLunMapList = new List<LunMapping>();

            // A null lunMapInfoList throws here, since this method has no null check and no catch.
            foreach (lunMapInfoType lunInfo in lunMapInfoList)
            {
                LunMapping lunResult = GetLunMappingInfo(lunInfo);

                if (lunResult != null)
                {
                    serverLunMapList.Add(lunResult);
                }
            }


            return serverLunMapList;
        }
    }
}

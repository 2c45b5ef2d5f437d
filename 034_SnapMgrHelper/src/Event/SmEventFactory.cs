/*
 * Builds SmEvent objects for the event helpers and sets, for each event type, its severity, its
 * Windows event id and its Windows category. Three static dictionaries keyed by SmEventTypeEnum
 * hold these values. GenerateEvent stamps the event with the current local time, copies the host,
 * user, job id, name and message, and resolves the type detail through SmEventTypeDetailFromEnum,
 * which reads all three tables. EventHelper later turns that detail into the Windows entry's id,
 * category and entry type. A new event type has to be added to every table, or generating that
 * event throws.
 */
using System;
using System.Collections.Generic;

namespace SnapMgrHelper.Event
{
    using SmCoreContracts = SMCoreContracts;

    /// <summary>
    /// Holds only static tables and static methods. The readonly fields cannot be reassigned, but
    /// the dictionaries they point to are mutable and shared by all callers.
    /// </summary>
    public class SmEventFactory
    {
        // maps int code for an event type to its SmEventLevel
        // In SM alignment, the Level is Severity

        public static readonly Dictionary<SmCoreContracts.SmEventTypeEnum, SmCoreContracts.SmEventLevel> EventLevelMap =
        new Dictionary<SmCoreContracts.SmEventTypeEnum, SmCoreContracts.SmEventLevel>
        {
            { SmCoreContracts.SmEventTypeEnum.BackupStart,  SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.BackupComplete, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.BackupError, SmCoreContracts.SmEventLevel.Error},
            { SmCoreContracts.SmEventTypeEnum.RestoreStart, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.RestoreComplete, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.RestoreError, SmCoreContracts.SmEventLevel.Error},
            { SmCoreContracts.SmEventTypeEnum.CloneStart,  SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.CloneComplete, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.CloneError,  SmCoreContracts.SmEventLevel.Error},
            { SmCoreContracts.SmEventTypeEnum.VerifyStart, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.VerifyComplete, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.VerifyError, SmCoreContracts.SmEventLevel.Error},
            { SmCoreContracts.SmEventTypeEnum.PolicyCreate, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.PolicyUpdate, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.PolicyDelete, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.DataSetCreate, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.DataSetDelete, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.DataSetUpdate, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.CloneDeleteStart, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.CloneDeleteComplete, SmCoreContracts.SmEventLevel.Information},
            { SmCoreContracts.SmEventTypeEnum.CloneDeleteError, SmCoreContracts.SmEventLevel.Error}
        };
        // maps int code for an event type to its event ID number
        //
        public static readonly Dictionary<SmCoreContracts.SmEventTypeEnum, int> EventIdMap =
            new Dictionary<SmCoreContracts.SmEventTypeEnum, int>
            {
                { SmCoreContracts.SmEventTypeEnum.BackupStart,  1001},
                { SmCoreContracts.SmEventTypeEnum.BackupComplete, 1002},
                { SmCoreContracts.SmEventTypeEnum.BackupError, 1003},
                { SmCoreContracts.SmEventTypeEnum.RestoreStart, 2001},
                { SmCoreContracts.SmEventTypeEnum.RestoreComplete, 2002},
                { SmCoreContracts.SmEventTypeEnum.RestoreError, 2003},
                { SmCoreContracts.SmEventTypeEnum.CloneStart, 3001},
                { SmCoreContracts.SmEventTypeEnum.CloneComplete, 3002},
                { SmCoreContracts.SmEventTypeEnum.CloneError, 3003},
                { SmCoreContracts.SmEventTypeEnum.VerifyStart, 4001},
                { SmCoreContracts.SmEventTypeEnum.VerifyComplete, 4002},
                { SmCoreContracts.SmEventTypeEnum.VerifyError, 4003},
                { SmCoreContracts.SmEventTypeEnum.PolicyCreate, 5001},
                { SmCoreContracts.SmEventTypeEnum.PolicyUpdate, 5002},
                { SmCoreContracts.SmEventTypeEnum.PolicyDelete, 5003},
                { SmCoreContracts.SmEventTypeEnum.DataSetCreate, 6001},
                { SmCoreContracts.SmEventTypeEnum.DataSetDelete, 6003},
                { SmCoreContracts.SmEventTypeEnum.DataSetUpdate, 6002},
                { SmCoreContracts.SmEventTypeEnum.CloneDeleteStart, 3004},
                { SmCoreContracts.SmEventTypeEnum.CloneDeleteComplete, 3005},
                { SmCoreContracts.SmEventTypeEnum.CloneDeleteError, 3006}
            };

        // maps int code for an event type to its category Id
        //
        public static readonly Dictionary<SmCoreContracts.SmEventTypeEnum, short> EventCategoryMap =
            new Dictionary<SmCoreContracts.SmEventTypeEnum, short>
            {
                { SmCoreContracts.SmEventTypeEnum.BackupStart,  1},
                { SmCoreContracts.SmEventTypeEnum.BackupComplete, 1},
                { SmCoreContracts.SmEventTypeEnum.BackupError, 1},
               { SmCoreContracts.SmEventTypeEnum.RestoreStart, 2},
                { SmCoreContracts.SmEventTypeEnum.RestoreComplete, 2},
                { SmCoreContracts.SmEventTypeEnum.RestoreError, 2},
                { SmCoreContracts.SmEventTypeEnum.CloneStart, 3},
                { SmCoreContracts.SmEventTypeEnum.CloneComplete, 3},
                { SmCoreContracts.SmEventTypeEnum.CloneError, 3},
                { SmCoreContracts.SmEventTypeEnum.VerifyStart, 4},
                { SmCoreContracts.SmEventTypeEnum.VerifyComplete, 4},
                { SmCoreContracts.SmEventTypeEnum.VerifyError, 4},
                { SmCoreContracts.SmEventTypeEnum.PolicyCreate, 5},
                { SmCoreContracts.SmEventTypeEnum.PolicyUpdate, 5},
                { SmCoreContracts.SmEventTypeEnum.PolicyDelete, 5},
                { SmCoreContracts.SmEventTypeEnum.DataSetCreate, 6},
                { SmCoreContracts.SmEventTypeEnum.DataSetDelete, 6},
                { SmCoreContracts.SmEventTypeEnum.DataSetUpdate, 6},
                { SmCoreContracts.SmEventTypeEnum.CloneDeleteStart, 3},
                { SmCoreContracts.SmEventTypeEnum.CloneDeleteComplete, 3},
                { SmCoreContracts.SmEventTypeEnum.CloneDeleteError, 3}
            };



        /// <summary>
        /// Returns a new event on each call without posting or logging it; the caller records it.
        /// The jobId may be null, and host and user are stored as given without checks. A type
        /// missing from any of the three tables makes the lookup throw KeyNotFoundException.
        /// </summary>
        public static SmCoreContracts.SmEvent GenerateEvent(
            SmCoreContracts.SmEventTypeEnum type,
            string eventName,
            string eventMessage,
            SmCoreContracts.SmHost host,
            SmCoreContracts.SmUser user,
            Int64? jobId)
        {
            // CreateTime uses DateTime.Now, which is the machine's local time, not UTC.
            SmCoreContracts.SmEvent e = new SmCoreContracts.SmEvent
            {
                CreateTime = DateTime.Now,
                Host = host,
                JobId = jobId,
                Message = eventMessage,
                Name = eventName,
                Owner = user,
                Type = SmEventTypeDetailFromEnum(type)
            };

            return e;

        } // GenerateEvent


        /// <summary>
        /// Event ids are grouped by their thousands digit: backup 1xxx, restore 2xxx, clone 3xxx,
        /// verify 4xxx, policy 5xxx and dataset 6xxx. Clone-delete shares category 3 with clone and
        /// takes ids 3004 to 3006. For example, CloneDeleteError resolves to level Error, category
        /// 3 and event id 3006.
        /// </summary>
        protected static SmCoreContracts.SmEventTypeDetail SmEventTypeDetailFromEnum(SmCoreContracts.SmEventTypeEnum type)
        {
            // The three lookups must agree on the set of types. For BackupError, for
            // example, they give level Error, category 1 and event id 1003.
            return new SmCoreContracts.SmEventTypeDetail
            {
                Type = type,
                Level = EventLevelMap[type],
                WindowsCategoryId = EventCategoryMap[type],
                WindowsEventId = EventIdMap[type]
            };
        }


    } // SmEventFactory
}

using System;
using System.Collections.Generic;

namespace SnapMgrHelper.Event
{
    using SmCoreContracts = SMCoreContracts;

    /// <summary>
    /// Builds SmEvent records. For each event type it holds a level, a Windows event id and a
    /// Windows category. All three maps must contain every type passed to GenerateEvent; a missing
    /// key throws KeyNotFoundException from the indexer, and that happens in the Register methods,
    /// outside their try block.
    /// </summary>
    public class SmEventFactory
    {
        // maps int code for an event type to its SmEventLevel
        // In SM alignment, the Level is Severity

        public static readonly Dictionary<SmCoreContracts.SmEventTypeEnum, SmCoreContracts.SmEventLevel> EventLevelMap =
        new Dictionary<SmCoreContracts.SmEventTypeEnum, SmCoreContracts.SmEventLevel>
        {
            { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_STARTED,  SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_COMPLETED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_FAILED, SmCoreContracts.SmEventLevel.ERROR},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_STARTED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_COMPLETED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_FAILED, SmCoreContracts.SmEventLevel.ERROR},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_STARTED,  SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_SUCCESS, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_FAILED,  SmCoreContracts.SmEventLevel.ERROR},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_STARTED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_COMPLETED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_FAILED, SmCoreContracts.SmEventLevel.ERROR},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_CREATED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_MODIFIED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_DELETED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_CREATED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_DELETED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_MODIFIED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_STARTED, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_SUCCESS, SmCoreContracts.SmEventLevel.INFORMATION},
            { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_FAILED, SmCoreContracts.SmEventLevel.ERROR}
        };
        // maps int code for an event type to its event ID number
        //
        public static readonly Dictionary<SmCoreContracts.SmEventTypeEnum, int> EventIdMap =
            new Dictionary<SmCoreContracts.SmEventTypeEnum, int>
            {
                { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_STARTED,  1001},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_COMPLETED, 1002},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_FAILED, 1003},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_STARTED, 2001},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_COMPLETED, 2002},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_FAILED, 2003},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_STARTED, 3001},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_SUCCESS, 3002},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_FAILED, 3003},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_STARTED, 4001},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_COMPLETED, 4002},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_FAILED, 4003},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_CREATED, 5001},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_MODIFIED, 5002},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_DELETED, 5003},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_CREATED, 6001},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_DELETED, 6003},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_MODIFIED, 6002},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_STARTED, 3004},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_SUCCESS, 3005},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_FAILED, 3006}
            };

        // maps int code for an event type to its category Id
        //
        public static readonly Dictionary<SmCoreContracts.SmEventTypeEnum, short> EventCategoryMap =
            new Dictionary<SmCoreContracts.SmEventTypeEnum, short>
            {
                { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_STARTED,  1},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_COMPLETED, 1},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_BACKUP_FAILED, 1},
               { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_STARTED, 2},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_COMPLETED, 2},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_RESTORE_FAILED, 2},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_STARTED, 3},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_SUCCESS, 3},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_CLONE_FAILED, 3},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_STARTED, 4},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_COMPLETED, 4},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_VERIFY_FAILED, 4},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_CREATED, 5},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_MODIFIED, 5},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_POLICY_DELETED, 5},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_CREATED, 6},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_DELETED, 6},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DATASET_MODIFIED, 6},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_STARTED, 3},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_SUCCESS, 3},
                { SmCoreContracts.SmEventTypeEnum.EV_SM_DELETE_CLONE_FAILED, 3}
            };



        /// <summary>
        /// Stamps the event with local time from DateTime.Now, not UTC. jobId may be null and is
        /// stored as given.
        /// </summary>
        public static SmCoreContracts.SmEvent GenerateEvent(
            SmCoreContracts.SmEventTypeEnum type,
            string eventName,
            string eventMessage,
            SmCoreContracts.SmHost host,
            SmCoreContracts.SmUser user,
            Int64? jobId)
        {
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
        /// A new detail object is built on every call, so callers may modify it without affecting
        /// later events.
        /// </summary>
        protected static SmCoreContracts.SmEventTypeDetail SmEventTypeDetailFromEnum(SmCoreContracts.SmEventTypeEnum type)
        {
            // The three lookups must agree on the set of types. For EV_SM_BACKUP_FAILED, for
            // example, they give level ERROR, category 1 and event id 1003.
            SmCoreContracts.SmEventTypeDetail d = new SmCoreContracts.SmEventTypeDetail
            {
                Type = type,
                Level = EventLevelMap[type],
                WindowsCategoryId = EventCategoryMap[type],
                WindowsEventId = EventIdMap[type]
            };

            return d;
        }


    } // SmEventFactory
}

/*
 * Turns backup, restore, verify, clone, clone-delete, policy and dataset requests into SmEvent
 * records, and records each one twice: it posts the event to the EventService.svc CreateEvent call
 * and writes a Windows Event Log entry under a fixed source name. Each Register method builds an
 * object array of parameters from its request. That array is used both to format the event message
 * and as the Windows entry's replacement strings. The method then gets the event from
 * SmEventFactory.GenerateEvent and passes the event and the array to PostEventAndWriteEventEntry.
 * That method and PostEvent log and swallow their exceptions, so recording does not throw to the
 * caller. Failures while reading the request happen before that call and are not caught.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Linq;

namespace SnapMgrHelper.Event
{
    using SMCoreContracts;
    using SmCoreContracts = SMCoreContracts;
    using SnapMgrContracts = SnapMgrContracts;

    /// <summary>
    /// All members are static and the only field is a constant, so no state is kept between calls.
    /// </summary>
    public class EventHelper
    {
        #region Constants
        /// <summary>
        /// Source name passed to EventLog.WriteEvent; any exception from writing under it is caught
        /// and logged in PostEventAndWriteEventEntry.
        /// </summary>
        public const string EventSource = "OnCommand SnapCenter";
        #endregion

        #region Utilities

        /// <summary>
        /// Picks the host text for messages: HostName if non-empty, otherwise Name if non-empty,
        /// otherwise a fixed placeholder. For example, an empty HostName with Name "db01" gives
        /// "db01", and a null host gives "(unspecified host)", so the host slot is never null or
        /// blank.
        /// </summary>
        protected static string FormatHostName(SmCoreContracts.SmHost host)
        {
            if (host != null)
            {
                if (!String.IsNullOrEmpty(host.HostName))
                {
                    return host.HostName;
                }
                if (!String.IsNullOrEmpty(host.Name))
                {
                    return host.Name;
                }
            }
            return "(unspecified host)";
        }

        /// <summary>
        /// Returns the job's Error text, or a fixed placeholder when the job is null or its Error
        /// is null or empty, so failure messages never carry a blank error slot.
        /// </summary>
        protected static string FormatErrorFromJob (SmCoreContracts.SmJob job)
        {
           if ((job != null) && (!String.IsNullOrEmpty(job.Error)))
            {
                return job.Error;
            }
            return "(unknown error)";
        }
        #endregion
        #region Interface
        /// <summary>
        /// Precondition: backupRequest, its ProtectionGroup, Policy and UserOperationContext must
        /// be non-null, because they are read here before PostEventAndWriteEventEntry's try block.
        /// HostEx is passed on unchecked.
        /// </summary>
        public static void RegisterBackupStartEvent(SmCoreContracts.SmCreateBackupRequest backupRequest)
        {
            // Slot 0 is the dataset name and slot 1 is the policy name. The same array later
            // becomes the Windows entry's replacement strings, so reordering it changes what that
            // entry receives in each position.
            object[] parameters = { backupRequest.ProtectionGroup.Name, backupRequest.Policy.Name };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.BackupStart,
                "Backup started",
                String.Format("Backup of {0} using policy {1} started.", parameters[0], parameters[1]),
                backupRequest.HostEx,
                backupRequest.UserOperationContext.User,
                backupRequest.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }


        public static void RegisterBackupFailureEvent(SmCoreContracts.SmCreateBackupRequest backupRequest)
        {
            // Four slots in the order of the format placeholders below: dataset, policy, host text
            // and error text. Host and error go through the Format helpers, so neither of them is
            // null here.
            object[] parameters = 
                {   backupRequest.ProtectionGroup.Name, 
                    backupRequest.Policy.Name,
                    FormatHostName(backupRequest.HostEx),
                    FormatErrorFromJob(backupRequest.Job)
                };

            // Passing the whole array to String.Format binds it to the params argument, so element
            // i fills placeholder {i}. The array must have at least four elements or Format throws
            // a FormatException.
            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.BackupError,
                "Backup failed",
                String.Format(
                    "Backup of {0} using policy {1} on {2} failed with error: {3}",
                    parameters),
                backupRequest.HostEx,
                backupRequest.UserOperationContext.User,
                backupRequest.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }


        public static void RegisterBackupSuccessEvent(SmCoreContracts.SmCreateBackupRequest backupRequest)
        {
            // Same as the failure case without the error slot: three elements for placeholders {0}
            // to {2}.
            object[] parameters = 
                {   backupRequest.ProtectionGroup.Name, 
                    backupRequest.Policy.Name,
                    FormatHostName(backupRequest.HostEx)
                };

            // Uses the same host object both for the message text, through FormatHostName, and as
            // the event's Host; a null HostEx still yields a readable message.
            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.BackupComplete,
                "Backup completed",
                String.Format(
                    "Backup of {0} using policy {1} on {2} completed successfully.",
                    parameters),
                backupRequest.HostEx,
                backupRequest.UserOperationContext.User,
                backupRequest.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        /// <summary>
        /// Precondition: request.BackupInfo and its PrimaryBackup must be non-null, because the
        /// backup name is read before any exception handling.
        /// </summary>
        public static void RegisterRestoreStartEvent(SmCoreContracts.SmRecoveryRequest request)
        {
            string parameter = request.BackupInfo.PrimaryBackup.BackupName;
            object[] parameters = { parameter };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.RestoreStart,
                "Restore started",
                String.Format(
                    "Restore of backup {0} started.",
                    parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterRestoreSuccessEvent(SmCoreContracts.SmRecoveryRequest request)
        {
            string parameter = request.BackupInfo.PrimaryBackup.BackupName;
            // The backup name and the host text fill {0} and {1} of the success message.
            object[] parameters = { parameter, FormatHostName(request.HostEx) };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.RestoreComplete,
                "Restore completed",
                String.Format(
                    "Restore of backup {0} on {1} completed successfully.",
                    parameters[0],
                    parameters[1]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterRestoreFailureEvent(SmCoreContracts.SmRecoveryRequest request)
        {
            string parameter = request.BackupInfo.PrimaryBackup.BackupName;
            // The backup name, host text and error text fill {0}, {1} and {2} of the failure
            // message, which receives the whole array through String.Format's params argument.
            object[] parameters = { parameter, FormatHostName(request.HostEx), FormatErrorFromJob(request.Job) };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.RestoreError,
                "Restore failed",
                String.Format(
                    "Restore of backup {0} on {1} failed with error message: {2}",
                    parameters),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterVerifyStartEvent(SmCoreContracts.SmVerifyBackupRequest request)
        {
            // The only parameter is the job id itself. If GetJobId returns 42, the message reads
            // "Verification job started with job id [42]."; a null id formats as an empty string,
            // giving "[]".
            object[] parameters = { request.GetJobId() };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.VerifyStart,
                "Verification started",
                String.Format(
                    "Verification job started with job id [{0}].",
                    parameters),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters );
        }

        /// <summary>
        /// Builds the three-slot array shared by the verify success and failure events. When there
        /// is at least one backup whose primary backup has components, slot 0 is the first
        /// component's object id and slot 1 is the first backup's name. Otherwise slot 0 is the
        /// dataset name and slot 1 is the policy name. Slot 2 is left null for the failure method
        /// to fill, and a null request yields three nulls.
        /// </summary>
        private static object[] GetVerificationParameters (SmCoreContracts.SmVerifyBackupRequest verifyRequest)
        {
            object[] result = new object[3];

            if (verifyRequest != null)
            {
                // Every link is checked before First() is called. An empty Backups list, or an
                // empty component list, therefore takes the fallback branch instead of making
                // First() throw.
                if ((verifyRequest.Backups != null) &&
                    verifyRequest.Backups.Any() &&
                    (verifyRequest.Backups.First().PrimaryBackup != null) &&
                    (verifyRequest.Backups.First().PrimaryBackup.BackupComponents != null) &&
                    verifyRequest.Backups.First().PrimaryBackup.BackupComponents.Any())
                {
                    result[0] = verifyRequest.Backups.First().PrimaryBackup.BackupComponents.First().ComponentObject.Id;
                    result[1] = verifyRequest.Backups[0].PrimaryBackup.BackupName;


                }
                else
                {
                    // Precondition for this branch: ProtectionGroup and Policy must be non-null.
                    result[0] = verifyRequest.ProtectionGroup.Name;
                    result[1] = verifyRequest.Policy.Name;
                }
            }

            return result;
        }
        public static void RegisterVerifySuccessEvent(SmCoreContracts.SmVerifyBackupRequest request)
        {
            // Only slots 0 and 1 appear in the message; the third slot stays null in the array
            // passed on.
            object[] parameters = GetVerificationParameters(request);

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.VerifyComplete,
                "Verification completed",
                String.Format("Verification of {0} in {1} completed.", parameters[0], parameters[1]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterVerifyFailureEvent(SmCoreContracts.SmVerifyBackupRequest request)
        {
            object[] parameters = GetVerificationParameters(request);

            // Fills the slot that GetVerificationParameters leaves empty, so the array lines up
            // with {0} to {2} below.
            parameters[2] = FormatErrorFromJob(request.Job);

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.VerifyError,
                "Verification failed",
                String.Format("Verification of {0} in {1} failed with error message: {2}", parameters[0], parameters[1], parameters[2]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);

        }



        public static void RegisterCloneStartEvent(SmCoreContracts.SmCreateCloneRequest request)
        {
            // The backup count is stored as a string, so the parameters are text. Backups must be
            // non-null; an empty list gives "Clone of 0 backups started."
            object[] parameters =
            { 
                request.Backups.Count.ToString()
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.CloneStart,
                "Clone started",
                String.Format("Clone of {0} backups started.", parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterCloneSuccessEvent(SmCoreContracts.SmCreateCloneRequest request)
        {
            // Count, then host text, matching {0} and {1} of the success message.
            object[] parameters =
            { 
                request.Backups.Count.ToString(), FormatHostName(request.HostEx)
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.CloneComplete,
                "Clone success",
                String.Format("Clone of {0} backups on {1} completed successfully.", parameters[0], parameters[1]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterCloneFailureEvent(SmCoreContracts.SmCreateCloneRequest request)
        {
            // Count, host text and error text, in the order of {0}, {1} and {2} below.
            object[] parameters =
            { 
                request.Backups.Count.ToString(),FormatHostName(request.HostEx),  FormatErrorFromJob(request.Job)
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.CloneError,
                "Clone failed",
                String.Format("Clone of {0} backups on {1} failed with error message: {2}", parameters[0], parameters[1], parameters[2]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterDeleteCloneStartEvent(SmCoreContracts.SmDeleteCloneRequest request)
        {
            // Counts the request's clones list the same way the clone events count Backups; the
            // list must be non-null.
            object[] parameters =
            { 
                request.clones.Count.ToString()
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.CloneDeleteStart,
                "Delete clone started",
                String.Format("Delete of {0} clones started.", parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterDeleteCloneSuccessEvent(SmCoreContracts.SmDeleteCloneRequest request)
        {
            object[] parameters =
            { 
                request.clones.Count.ToString(), FormatHostName(request.HostEx)
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.CloneDeleteComplete,
                "Delete clone success",
                String.Format("Delete of {0} clones on {1} completed successfully.", parameters[0], parameters[1]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterDeleteCloneFailureEvent(SmCoreContracts.SmDeleteCloneRequest request)
        {
            // Same three-slot layout as the clone failure event: count, host text and error text.
            object[] parameters =
            { 
                request.clones.Count.ToString(),FormatHostName(request.HostEx),  FormatErrorFromJob(request.Job)
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.CloneDeleteError,
                "Delete clone failed",
                String.Format("Delete of {0} clones on {1} failed with error message: {2}", parameters[0], parameters[1], parameters[2]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }



        /// <summary>
        /// Policy create, modify and delete events each carry one parameter, the policy name, and
        /// differ only in event type and wording.
        /// </summary>
        public static void RegisterPolicyCreateEvent(SmCoreContracts.SmCreatePolicyRequest request)
        {
            object[] parameters = 
            {
                request.Policy.Name
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.PolicyCreate,
                "Policy created",
                String.Format("Policy {0} created.", parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        /// <summary>
        /// The name comes from the separate policy argument rather than from the request, so
        /// callers pass the policy being removed. A null policy throws here, before any event is
        /// recorded.
        /// </summary>
        public static void RegisterPolicyDeleteEvent(SmCoreContracts.SmDeletePolicyRequest request, SmCoreContracts.SmPolicy policy)
        {
            object[] parameters = 
            {
                policy.Name
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.PolicyDelete,
                "Policy deleted",
                String.Format("Policy {0} deleted.", parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterPolicyModifyEvent(SmCoreContracts.SmModifyPolicyRequest request)
        {
            object[] parameters = 
            {
                request.Policy.Name
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.PolicyUpdate,
                "Policy modified",
                String.Format("Policy {0} modified.", parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        /// <summary>
        /// Dataset events mirror the policy events and carry only the protection group's name.
        /// </summary>
        public static void RegisterDatasetCreateEvent(SmCoreContracts.SmCreateProtectionGroupRequest request)
        {
            object[] parameters = 
            {
                request.ProtectionGroup.Name
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.DataSetCreate,
                "Dataset created",
                String.Format("Dataset {0} created.", parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        /// <summary>
        /// As with policy deletion, the name comes from the dataset argument, and a null dataset
        /// throws before recording starts.
        /// </summary>
        public static void RegisterDatasetDeleteEvent(SmCoreContracts.SmDeleteProtectionGroupRequest request, SmCoreContracts.SmProtectionGroup dataset)
        {
            object[] parameters = 
            {
                dataset.Name
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.DataSetDelete,
                "Dataset deleted",
                String.Format("Dataset {0} deleted.", parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }

        public static void RegisterDatasetModifyEvent(SmCoreContracts.SmModifyProtectionGroupRequest request)
        {
            object[] parameters = 
            {
                request.ProtectionGroup.Name
            };

            SmCoreContracts.SmEvent e = SmEventFactory.GenerateEvent(
                SmCoreContracts.SmEventTypeEnum.DataSetUpdate,
                "Dataset modified",
                String.Format("Dataset {0} modified.", parameters[0]),
                request.HostEx,
                request.UserOperationContext.User,
                request.GetJobId());

            PostEventAndWriteEventEntry(e, parameters);
        }



        /// <summary>
        /// Given an SmEvent object, forms and records a Windows Events log entry with appropriate category.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="parameters"></param>

        public static void WriteEventLogEntry(SmCoreContracts.SmEvent e, object[] parameters)
        {
            // A missing WindowsCategoryId becomes category 0 through GetValueOrDefault. Events
            // built by SmEventFactory always carry a category from its table.
            EventInstance eventInstance = new EventInstance(e.Type.WindowsEventId, e.Type.WindowsCategoryId.GetValueOrDefault(),
                GetEventLogEntryType(e.Type));
             
            // Only the parameters array goes to the Windows log as replacement strings; the
            // SmEvent's formatted Message and Name are not written here.
            EventLog.WriteEvent(EventSource, eventInstance, parameters);
        }

        /// <summary>
        /// Translates the event severity to the Windows entry type. Any level other than the three
        /// listed falls to Information, so an unrecognised severity is never logged as an error or
        /// warning.
        /// </summary>
        public static EventLogEntryType GetEventLogEntryType(SmCoreContracts.SmEventTypeDetail detail)
        {
            switch (detail.Level)
            {
                case SmCoreContracts.SmEventLevel.Information:
                    return EventLogEntryType.Information;
                case SmCoreContracts.SmEventLevel.Error:
                    return EventLogEntryType.Error;
                case SmCoreContracts.SmEventLevel.Warning:
                    return EventLogEntryType.Warning;
                default:
                    return EventLogEntryType.Information;
            }
        }

        /// <summary>
        /// Posts first and writes the Windows entry second. PostEvent catches its own failures, so
        /// a failed post still reaches the local write. A null event type throws into the catch
        /// below after the post has been attempted; the catch logs it and the Windows entry is
        /// skipped. Any failure while writing the entry is also logged and swallowed.
        /// </summary>
        public static void PostEventAndWriteEventEntry(SmCoreContracts.SmEvent e, object[] parameters)
        {
            try
            {
                EventHelper.PostEvent(e);
                // Checked before WriteEventLogEntry because that method dereferences e.Type for
                // the id, category and level.
                if (e.Type == null)
                {
                    SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error,"SnapMgrHelper.Event.EventHelper: No event type was provided.");
                    throw new System.IO.InvalidDataException("No event type was provided.");
                }
                EventHelper.WriteEventLogEntry(e, parameters);
            }
            catch (Exception ex)
            {
                // Concatenating the exception calls its ToString, so the log line includes the
                // exception type, message and stack trace.
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error,"Error recording event: " + ex);
            }
        }

        /// <summary>
        /// Sends the event to the EventService.svc CreateEvent operation through
        /// SmsRestHelper.Post. On any exception it logs the message and returns a new response
        /// whose Result wraps the exception instead of throwing. Callers must inspect Result to
        /// learn of a failure, and PostEventAndWriteEventEntry ignores the return value.
        /// </summary>
        public static SMCoreContracts.SmCreateEventResponse PostEvent(SmCoreContracts.SmEvent e)
        {
            try
            {
                SMCoreContracts.SmCreateEventRequest request = new SMCoreContracts.SmCreateEventRequest { Event = e };
                return SmsRestHelper.Post<SMCoreContracts.SmCreateEventRequest, SMCoreContracts.SmCreateEventResponse>(
                    request, "EventService.svc", "CreateEvent", false);
            }
            catch (Exception exc)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error,"EventHelper::PostEvent - " + exc.Message);
                SMCoreContracts.SmCreateEventResponse response = new SMCoreContracts.SmCreateEventResponse();
                response.Result = new SMCoreContracts.SMResult(exc);
                return response;
            }
        }
        #endregion
    }

}

using SnapDriveEventMsgs;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Event log values that the host services log with.
    /// </summary>
    public static class Constants
    {
        public static class EventLogEvent
        {
            public const long EVENT_CATEGORY_FCPMANAGEMENT = MessageID.CAT_SDW_SVCEVENT_FCP;
        }
    }
}

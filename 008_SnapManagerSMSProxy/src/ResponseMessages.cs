using System;
using SMCoreContracts;
using SnapMgrContracts;

namespace SnapManager.SMSProxy
{
    /// <summary>
    /// How grave a message added to a response is; an extended error fails the response.
    /// </summary>
    public enum ResponseMessageSeverity
    {
        ExtendedError
    }

    /// <summary>
    /// Identifies the messages that the proxies add to a response.
    /// </summary>
    public enum EventId
    {
        SmsPostRequestGenericFailure
    }

    /// <summary>
    /// The text of each event id, used where no messages file gives one.
    /// </summary>
    public static class ResponseMessageDefaultText
    {
        public const string EventId_SmsPostRequestGenericFailure = "EventId_SmsPostRequestGenericFailure";
    }

    /// <summary>
    /// Adds a message to a response: the response's Result fails with the message text (which is
    /// what callers check), and the object that logObjectCreator builds is written to the log.
    /// SnapManager has no messages file, so the text is always the default text or the exception's
    /// message.
    /// </summary>
    public static class SmResponseMessageExtensions
    {
        public static void AddMessage(this SmResponse response, ResponseMessageSeverity severity, EventId eventId,
            string defaultText, Func<object> logObjectCreator, bool useMessagesFile)
        {
            LogUtility.WriteLog(eLogLevel.Error, string.Format("{0} {1}: {2}", severity, eventId, logObjectCreator == null ? null : logObjectCreator()));
            response.Result.Update(defaultText);
        }

        public static void AddMessage(this SmResponse response, Exception ex, Func<object> logObjectCreator, bool useMessagesFile)
        {
            LogUtility.WriteLog(eLogLevel.Error, string.Format("{0}: {1}", logObjectCreator == null ? null : logObjectCreator(), ex));
            response.Result.Update(ex.Message);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SnapDrive.Pelnetia.Common.Logging 
{
    /// <summary>
    /// Logger interface with common logging routines to be used by other
    /// assemblies
    /// </summary>
    internal interface IPelnetiaLogger
    {

        /// <summary>
        /// Logs enter routine
        /// </summary>
        void LogBeginFunction();

        /// <summary>
        /// Logs exit routine
        /// </summary>
        void LogEndFunction();

        /// <summary>
        /// Logs critical error
        /// </summary>
        /// <param name="formattedMessage">message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogCriticalError(string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs critical error occured in system
        /// </summary>
        /// <param name="formattedMessage">message</param>
        /// <param name="exception">exception raised</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogCriticalError(string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs critical error occured in system
        /// </summary>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of arguments mentioned in the message format</param>
        void LogCriticalError(IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs critical error occured in system
        /// </summary>
        /// <param name="exception">exception</param>
        void LogCriticalError(Exception exception);

        /// <summary>
        /// Logs critical error
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogCriticalError(int eventId, string eventCategory, string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs critical error
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="exception">exception raised</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogCriticalError(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs critical error
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of arguments mentioned in the message format</param>
        void LogCriticalError(int eventId, string eventCategory, IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs error occured in system
        /// </summary>
        /// <param name="formattedMessage">message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogError(string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs error occured in system
        /// </summary>
        /// <param name="formattedMessage">message</param>
        /// <param name="exception">exception</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogError(string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs error occured in system
        /// </summary>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of arguments mentioned in the message format</param>
        void LogError(IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs error in system
        /// </summary>
        /// <param name="exception">exception</param>
        void LogError(Exception exception);

        /// <summary>
        /// Logs error
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogError(int eventId, string eventCategory, string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs error
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="exception">exception raised</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogError(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs error
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of arguments mentioned in the message format</param>
        void LogError(int eventId, string eventCategory, IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs warning occured in system
        /// </summary>
        /// <param name="formattedMessage">message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogWarning(string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs warning occured in system
        /// </summary>
        /// <param name="formattedMessage">message</param>
        /// <param name="exception">exception</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogWarning(string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs warning occured in system
        /// </summary>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of arguments mentioned in the message format</param>
        void LogWarning(IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs warning occured in system
        /// </summary>
        /// <param name="exception">exception</param>
        void LogWarning(Exception exception);

        /// <summary>
        /// Logs warning
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogWarning(int eventId, string eventCategory, string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs warning
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="exception">exception raised</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogWarning(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs warning
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of arguments mentioned in the message format</param>
        void LogWarning(int eventId, string eventCategory, IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs info
        /// </summary>
        /// <param name="formattedMessage">formatted message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogInfo(string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs info
        /// </summary>
        /// <param name="formattedMessage">formatted message</param>
        /// <param name="exception">exception object</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogInfo(string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs info
        /// </summary>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of objects in the message format</param>
        void LogInfo(IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs info
        /// </summary>
        /// <param name="exception">exception object</param>
        void LogInfo(Exception exception);

        /// <summary>
        /// Logs info
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogInfo(int eventId, string eventCategory, string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs info
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="exception">exception raised</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogInfo(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs info
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of arguments mentioned in the message format</param>
        void LogInfo(int eventId, string eventCategory, IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs trace
        /// </summary>
        /// <param name="formattedMessage">formatted message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogTrace(string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs trace 
        /// </summary>
        /// <param name="formattedMessage">formatted message</param>
        /// <param name="exception">exception</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogTrace(string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs trace 
        /// </summary>
        /// <param name="provider">format provider</param>
        /// <param name="format">format message</param>
        /// <param name="args">message object array</param>
        void LogTrace(IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs exception
        /// </summary>
        /// <param name="exception">exception object</param>
        void LogTrace(Exception exception);

        /// <summary>
        /// Logs trace
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogTrace(int eventId, string eventCategory, string formattedMessage, Dictionary<String, Object> extendedProperties);

        /// <summary>
        /// Logs trace
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="formattedMessage">message</param>
        /// <param name="exception">exception raised</param>
        /// <param name="extendedProperties">extended properties</param>
        void LogTrace(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<String, Object> extendedProperties = null);

        /// <summary>
        /// Logs trace
        /// </summary>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="provider">format provider</param>
        /// <param name="format">message format</param>
        /// <param name="args">array of arguments mentioned in the message format</param>
        void LogTrace(int eventId, string eventCategory, IFormatProvider provider, string format, params Object[] args);

        /// <summary>
        /// Logs event using SnapDrive messages
        /// </summary>
        /// <param name="eventType">Severity of the event</param>
        /// <param name="eventCategory">user defined event-category</param>
        /// <param name="eventId">user defined event-id</param>
        /// <param name="args">arguments</param>
        void LogEvent(EventLogEntryType eventType, long eventCategory, long eventId, params String[] args);
    }
}

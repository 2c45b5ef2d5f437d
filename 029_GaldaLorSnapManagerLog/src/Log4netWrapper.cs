/*
 * Adapts a log4net ILog to the ILogger interface by forwarding every call to the matching ILog
 * member at the same level. The overloads come in five families: plain objects, strings, format
 * strings with arguments, callbacks, and callbacks paired with an exception. The wrapper holds no
 * state beyond the wrapped ILog, so all filtering and output depend on how that logger is
 * configured.
 */
using System;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Util;

namespace GaldaLor.SnapManager.Log
{
    public class Log4netWrapper : ILogger
    {
        /// <summary>
        /// Internal so LoggingExtensions can reach the underlying log4net Logger through
        /// ILog.Logger, to attach or remove appenders.
        /// </summary>
        internal ILog Log { get; private set; }

        /// <summary>
        /// Stores the given ILog as is, and every method below forwards to it.
        /// </summary>
        public Log4netWrapper(ILog log)
        {
            Log = log;
        }
        public void Debug(object message)
        {
            Log.Debug(message);
        }

        public void Info(object message)
        {
            Log.Info(message);
        }

        public void Warn(object message)
        {
            Log.Warn(message);
        }

        public void Error(object message)
        {
            Log.Error(message);
        }

        public void Fatal(object message)
        {
            Log.Fatal(message);
        }

        public void Debug(string message)
        {
            Log.Debug(message);
        }

        public void Info(string message)
        {
            Log.Info(message);
        }

        public void Warn(string message)
        {
            Log.Warn(message);
        }

        public void Error(string message)
        {
            Log.Error(message);
        }

        public void Fatal(string message)
        {
            Log.Fatal(message);
        }

        /// <summary>
        /// Formatting is left to log4net's *Format methods, which follow String.Format rules for
        /// placeholders such as {0}.
        /// </summary>
        public void Debug(string format, params object[] args)
        {
            Log.DebugFormat(format, args);
        }

        public void Info(string format, params object[] args)
        {
            Log.InfoFormat(format, args);
        }

        public void Warn(string format, params object[] args)
        {
            Log.WarnFormat(format, args);
        }

        public void Error(string format, params object[] args)
        {
            Log.ErrorFormat(format, args);
        }

        public void Fatal(string format, params object[] args)
        {
            Log.FatalFormat(format, args);
        }

        /// <summary>
        /// Uses the log4net.Util extension methods, which invoke the callback only when the level
        /// is enabled, so an expensive message is never built for a suppressed level.
        /// </summary>
        public void Debug(Func<Object> callback)
        {
            Log.DebugExt(callback);
        }

        public void Info(Func<Object> callback)
        {
            Log.InfoExt(callback);
        }

        public void Warn(Func<Object> callback)
        {
            Log.WarnExt(callback);
        }

        public void Error(Func<Object> callback)
        {
            Log.ErrorExt(callback);
        }

        public void Fatal(Func<Object> callback)
        {
            Log.FatalExt(callback);
        }

        /// <summary>
        /// The exception travels alongside the deferred message, so log4net can record its details
        /// with the entry.
        /// </summary>
        public void Debug(Func<Object> callback, Exception exception)
        {
            Log.DebugExt(callback, exception);
        }

        public void Info(Func<Object> callback, Exception exception)
        {
            Log.InfoExt(callback, exception);
        }

        public void Warn(Func<Object> callback, Exception exception)
        {
            Log.WarnExt(callback, exception);
        }

        public void Error(Func<Object> callback, Exception exception)
        {
            Log.ErrorExt(callback, exception);
        }

        public void Fatal(Func<Object> callback, Exception exception)
        {
            Log.FatalExt(callback, exception);
        }
    }
}

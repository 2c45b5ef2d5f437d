using System;

namespace GaldaLor.SnapManager.Log
{
    /// <summary>
    /// The logging calls that LoggingExtensions hands out; Log4netWrapper implements them over log4net.
    /// </summary>
    public interface ILogger
    {
        void Debug(object message);
        void Info(object message);
        void Warn(object message);
        void Error(object message);
        void Fatal(object message);

        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Fatal(string message);

        void Debug(string format, params object[] args);
        void Info(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Error(string format, params object[] args);
        void Fatal(string format, params object[] args);

        void Debug(Func<Object> callback);
        void Info(Func<Object> callback);
        void Warn(Func<Object> callback);
        void Error(Func<Object> callback);
        void Fatal(Func<Object> callback);

        void Debug(Func<Object> callback, Exception exception);
        void Info(Func<Object> callback, Exception exception);
        void Warn(Func<Object> callback, Exception exception);
        void Error(Func<Object> callback, Exception exception);
        void Fatal(Func<Object> callback, Exception exception);
    }
}

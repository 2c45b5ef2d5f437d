using System;

namespace GaldaLor.SnapManager.Log
{
    /// <summary>
    /// The logging calls that LoggingExtensions hands out; Log4netWrapper implements them over log4net.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Fatal(string message);

        void Debug(string format, params object[] args);
        void Info(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Error(string format, params object[] args);

        void Error(Func<object> callback);
        void Error(Func<object> callback, Exception exception);
    }
}

using System;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Logs the begin of a function when created and its end when disposed.
    /// </summary>
    public sealed class LogScope : IDisposable
    {
        public LogScope()
        {
            PelnetiaLogger.LogBeginFunction();
        }

        public void Dispose()
        {
            PelnetiaLogger.LogEndFunction();
        }
    }
}

using System;

namespace SnapDrive.Pelnetia.Common.PowerShell
{
    /// <summary>
    /// A command run through DataOntapPSTHelper failed: the command's own error is the inner
    /// exception.
    /// </summary>
    public class PSHelperException : Exception
    {
        public PSHelperException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

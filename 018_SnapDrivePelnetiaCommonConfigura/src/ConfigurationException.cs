using System;
using SMCoreContracts;

namespace SnapDrive.Pelnetia.Common.Configuration
{
    /// <summary>
    /// Raised by a configuration provider when a setting cannot be read, written or found; a
    /// setting that is not found carries a KeyNotFoundException as inner exception.
    /// </summary>
    public class ConfigurationException : PelnetiaException
    {
        public ConfigurationException(string errorMessage) : base(errorMessage)
        {
        }

        public ConfigurationException(string errorMessage, Exception ex) : base(errorMessage, ex)
        {
        }
    }
}

using System;

namespace SnapDrive.Pelnetia.Common.Configuration
{

    /// <summary>
    /// Represents a Configuration setting that can either be a Storage system or other
    /// settings group.  A setting may be considered failing if couldn't load it from 
    /// the backend store.
    /// </summary>
    public interface IConfigSetting
    {
        /// <summary>
        /// Holds the exception behind a failed load.
        /// </summary>
        Exception LastError { get; }
        /// <summary>
        /// When true, LastError is expected to explain the failure.
        /// </summary>
        bool IsFailed { get; }
        bool IsValid(out string description);
    }
}

/*
 * Stands in for a real logger so that every logging call fails at once. Each public member, from
 * the begin and end markers through the five severity families to the raw event-log call, raises a
 * base System.Exception with one fixed message. The class has no fields, so instances share no
 * state and calls need no particular order. Arguments, including null or empty ones, are ignored
 * before the throw, so callers see the same exception type and text whichever member they reach.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SnapDrive.Pelnetia.Common.Logging
{
  /// <summary>
  /// Test logger where every IPelnetiaLogger member throws a plain Exception. Callers can use it to
  /// check that a logging failure is handled or surfaced as intended. No member records anything or
  /// returns normally, so it suits only tests that expect the throw.
  /// </summary>
  internal class ExceptionGeneratingLogger : IPelnetiaLogger
  {
    /// <summary>
    /// Because this throws immediately, a caller that logs a begin marker before doing its work
    /// skips that work unless it catches this exception.
    /// </summary>
    public void LogBeginFunction()
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    /// <summary>
    /// Throws even when no LogBeginFunction call came first. If it is called from a finally block,
    /// this exception replaces any exception already propagating.
    /// </summary>
    public void LogEndFunction()
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    #region LogCriticalError functions

    /// <summary>
    /// This overload has no default values, so a call with only a message binds to the next
    /// overload instead; both throw the same exception, so the choice does not change the outcome.
    /// </summary>
    public void LogCriticalError(string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// The exception argument is not attached as an inner exception, so a test cannot read the
    /// original exception back from what is thrown here.
    /// </summary>
    public void LogCriticalError(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// The format and args never reach string.Format, so a malformed format such as "{0" still
    /// yields this Exception rather than a FormatException.
    /// </summary>
    public void LogCriticalError(IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// A null argument still reaches the throw; no ArgumentNullException is raised first.
    /// </summary>
    public void LogCriticalError(Exception exception)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    /// <summary>
    /// eventId and eventCategory are neither checked nor kept: an id of -1 or an empty category
    /// throws the same Exception as any other value.
    /// </summary>
    public void LogCriticalError(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogCriticalError(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// args may be empty or null; either way the method throws before reading it.
    /// </summary>
    public void LogCriticalError(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    #endregion

    #region LogError functions

    public void LogError(string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// The thrown type is the base System.Exception, so a caller catch clause for a narrower type,
    /// such as InvalidOperationException, will not intercept it.
    /// </summary>
    public void LogError(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogError(IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogError(Exception exception)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    public void LogError(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    public void LogError(int eventId, string eventCategory, string formattedMessage, Exception exception = null,
      Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// The event-id overloads add nothing to the outcome; the id and category are discarded just
    /// like the formatting arguments.
    /// </summary>
    public void LogError(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    #endregion

    #region LogWarning functions

    public void LogWarning(string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// Severity does not change the behaviour: a warning raises the same exception as a critical
    /// error, so any path that logs a warning is interrupted at that point.
    /// </summary>
    public void LogWarning(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogWarning(IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogWarning(Exception exception)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    public void LogWarning(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogWarning(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogWarning(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    #endregion

    #region LogInfo functions

    public void LogInfo(string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// Passing an exception, an extended-properties dictionary, both or neither makes no
    /// difference; the optional parameters are never read.
    /// </summary>
    public void LogInfo(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogInfo(IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogInfo(Exception exception)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    public void LogInfo(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// Same outcome as the overload without event data; no information from the call appears in the
    /// thrown message.
    /// </summary>
    public void LogInfo(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogInfo(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    #endregion

    #region LogTrace functions

    public void LogTrace(string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    /// <summary>
    /// Trace calls also throw, so code that writes a trace line inside a loop stops on the first
    /// iteration.
    /// </summary>
    public void LogTrace(string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogTrace(IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogTrace(Exception exception)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    public void LogTrace(int eventId, string eventCategory, string formattedMessage, Dictionary<string, object> extendedProperties)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogTrace(int eventId, string eventCategory, string formattedMessage, Exception exception = null, Dictionary<string, object> extendedProperties = null)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
    public void LogTrace(int eventId, string eventCategory, IFormatProvider provider, string format, params object[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }

    #endregion

    /// <summary>
    /// Unlike the other members, this takes the System.Diagnostics EventLogEntryType and long ids.
    /// Those values are ignored, and nothing is written to the Windows event log before the throw.
    /// </summary>
    public void LogEvent(EventLogEntryType eventType, long eventCategory, long eventId, params string[] args)
    {
      throw new Exception("Generate Exception from Logger Implementation");
    }
  }
}

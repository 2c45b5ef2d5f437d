/*
 * Formats Enterprise Library log entries by handing each Format call to one TextFormatter that a
 * constructor builds and keeps. The three constructors differ only in the template they give that
 * formatter, so Format output follows that template.
 */
using System.Collections.Specialized;
using System.Security.Cryptography;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

namespace SnapDrive.Pelnetia.Common.Logging
{
  [ConfigurationElementType(typeof (CustomFormatterData))]
  public class PelnetiaEncryptedLogFormatter : ILogFormatter
  {
    private TextFormatter _formatter = null;
    public string Format(LogEntry logEntry)
    {
      return _formatter.Format(logEntry);
    }

    public PelnetiaEncryptedLogFormatter(string template)
    {
      _formatter = new TextFormatter(template);
    }

    public PelnetiaEncryptedLogFormatter()
    {
      _formatter = new TextFormatter();
    }

    public PelnetiaEncryptedLogFormatter(NameValueCollection namevalues)
    {
      // When the "template" key is absent, Get returns null and the formatter falls back to
      // TextFormatter.DefaultTextFormat.
      string template = namevalues.Get("template") ?? TextFormatter.DefaultTextFormat;
      _formatter = new TextFormatter(template);
    }
  }
}

// Stand-in for Enterprise Library 5 Logging trace listeners (Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners):
// listeners that append formatted entries to a file, the rolling one moving the file aside when it grows too big.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    /// <summary>
    /// Appends each entry (between the header and footer lines, where given) to a file; a relative
    /// file name is taken from the application's base directory, and missing folders are created.
    /// </summary>
    public class FlatFileTraceListener : TextWriterTraceListener
    {
        private readonly string header;
        private readonly string footer;
        private readonly ILogFormatter formatter;

        public FlatFileTraceListener(string fileName, string header, string footer, ILogFormatter formatter)
        {
            FilePath = Path.IsPathRooted(fileName) ? fileName : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            this.header = header ?? string.Empty;
            this.footer = footer ?? string.Empty;
            this.formatter = formatter;
            Writer = OpenWriter(FilePath);
        }

        internal string FilePath { get; private set; }

        internal static StreamWriter OpenWriter(string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            var stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
            return new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, null, null, data, null))
            {
                return;
            }
            BeforeWrite();
            if (header.Length > 0)
            {
                WriteLine(header);
            }
            var entry = data as LogEntry;
            WriteLine(entry != null && formatter != null ? formatter.Format(entry) : Convert.ToString(data));
            if (footer.Length > 0)
            {
                WriteLine(footer);
            }
        }

        internal virtual void BeforeWrite()
        {
        }
    }

    /// <summary>
    /// A flat file that, once it reaches rollSizeKB kilobytes, is renamed to name.N.ext (N counting up)
    /// and started anew; only the newest maxArchivedFiles such files are kept (all of them for 0).
    /// </summary>
    public class RollingFlatFileTraceListener : FlatFileTraceListener
    {
        private readonly long rollSizeBytes;
        private readonly int maxArchivedFiles;

        public RollingFlatFileTraceListener(string fileName, string header, string footer, ILogFormatter formatter, int rollSizeKB, int maxArchivedFiles)
            : base(fileName, header, footer, formatter)
        {
            rollSizeBytes = rollSizeKB * 1024L;
            this.maxArchivedFiles = maxArchivedFiles;
        }

        internal override void BeforeWrite()
        {
            if (rollSizeBytes <= 0 || new FileInfo(FilePath).Length < rollSizeBytes)
            {
                return;
            }

            Writer.Close();
            string directory = Path.GetDirectoryName(FilePath);
            string baseName = Path.GetFileNameWithoutExtension(FilePath);
            string extension = Path.GetExtension(FilePath);
            var archives = Directory.GetFiles(directory, baseName + ".*" + extension)
                .Select(f => new { Path = f, Number = ArchiveNumber(Path.GetFileName(f), baseName, extension) })
                .Where(a => a.Number > 0)
                .OrderBy(a => a.Number)
                .ToList();
            int next = archives.Count == 0 ? 1 : archives.Last().Number + 1;
            File.Move(FilePath, Path.Combine(directory, baseName + "." + next + extension));

            if (maxArchivedFiles > 0)
            {
                foreach (var old in archives.Take(Math.Max(0, archives.Count + 1 - maxArchivedFiles)))
                {
                    File.Delete(old.Path);
                }
            }
            Writer = OpenWriter(FilePath);
        }

        private static int ArchiveNumber(string fileName, string baseName, string extension)
        {
            int number;
            string middle = fileName.Substring(baseName.Length + 1, fileName.Length - baseName.Length - 1 - extension.Length);
            return int.TryParse(middle, out number) ? number : 0;
        }
    }
}

// Stand-in for the Windows Task Scheduler (the Microsoft.Win32.TaskScheduler managed wrapper):
// the folder of task files that takes the place of the scheduler's task store.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    internal static class TaskStore
    {
        internal const string Extension = ".task.xml";

        /// <summary>The file of a task path such as "\Name" or "Name" or "\Folder\Name".</summary>
        internal static string FileOf(string taskPath)
        {
            string[] parts = taskPath.Trim().Trim('\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Any(p => p == "." || p == ".." || p.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0))
            {
                throw new ArgumentException("Invalid task path: " + taskPath);
            }
            parts[parts.Length - 1] += Extension;
            return Path.Combine(TaskService.StoreRoot, Path.Combine(parts));
        }

        private static string PathOf(string file)
        {
            string relative = file.Substring(TaskService.StoreRoot.TrimEnd(Path.DirectorySeparatorChar).Length + 1);
            relative = relative.Substring(0, relative.Length - Extension.Length);
            return "\\" + relative.Replace(Path.DirectorySeparatorChar, '\\');
        }

        internal static void Save(string file, TaskDefinition td)
        {
            // The file layout is this stub's own, not the Task Scheduler XML that the library
            // exposes through TaskDefinition.XmlText; only the settings, principal, description,
            // data, triggers and exec actions written here are kept.
            XElement task = new XElement("Task",
                new XAttribute("Enabled", td.Settings.Enabled),
                new XAttribute("RunOnlyIfIdle", td.Settings.RunOnlyIfIdle),
                new XAttribute("DisallowStartIfOnBatteries", td.Settings.DisallowStartIfOnBatteries),
                new XAttribute("LogonType", (int)td.Principal.LogonType),
                new XElement("UserId", td.Principal.UserId ?? string.Empty),
                new XElement("Description", td.RegistrationInfo.Description ?? string.Empty),
                new XElement("Data", td.Data ?? string.Empty));
            foreach (Trigger t in td.Triggers)
            {
                XElement e = new XElement("Trigger",
                    new XAttribute("Type", t.TriggerType),
                    new XAttribute("Enabled", t.Enabled),
                    new XAttribute("Start", t.StartBoundary.ToString("o", CultureInfo.InvariantCulture)),
                    new XAttribute("End", t.EndBoundary.ToString("o", CultureInfo.InvariantCulture)),
                    new XAttribute("Interval", t.Repetition.Interval.ToString("c", CultureInfo.InvariantCulture)));
                if (t is DailyTrigger)
                {
                    e.Add(new XAttribute("DaysInterval", ((DailyTrigger)t).DaysInterval));
                }
                else if (t is WeeklyTrigger)
                {
                    e.Add(new XAttribute("DaysOfWeek", (short)((WeeklyTrigger)t).DaysOfWeek));
                    e.Add(new XAttribute("WeeksInterval", ((WeeklyTrigger)t).WeeksInterval));
                }
                else if (t is MonthlyTrigger)
                {
                    MonthlyTrigger m = (MonthlyTrigger)t;
                    e.Add(new XAttribute("DaysOfMonth", string.Join(",", m.DaysOfMonth ?? new int[0])));
                    e.Add(new XAttribute("MonthsOfYear", (short)m.MonthsOfYear));
                    e.Add(new XAttribute("RunOnLastDayOfMonth", m.RunOnLastDayOfMonth));
                }
                task.Add(e);
            }
            foreach (ExecAction a in td.Actions.OfType<ExecAction>())
            {
                task.Add(new XElement("Exec",
                    new XElement("Command", a.Path ?? string.Empty),
                    new XElement("Arguments", a.Arguments ?? string.Empty),
                    new XElement("WorkingDirectory", a.WorkingDirectory ?? string.Empty)));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            task.Save(file);
        }

        internal static Task Load(TaskService service, string file)
        {
            XElement task = XElement.Load(file);
            TaskDefinition td = new TaskDefinition();
            td.Settings.Enabled = (bool)task.Attribute("Enabled");
            td.Settings.RunOnlyIfIdle = (bool)task.Attribute("RunOnlyIfIdle");
            td.Settings.DisallowStartIfOnBatteries = (bool)task.Attribute("DisallowStartIfOnBatteries");
            td.Principal.LogonType = (TaskLogonType)(int)task.Attribute("LogonType");
            td.Principal.UserId = (string)task.Element("UserId");
            td.RegistrationInfo.Description = (string)task.Element("Description");
            td.Data = (string)task.Element("Data");
            foreach (XElement e in task.Elements("Trigger"))
            {
                Trigger t;
                switch ((TaskTriggerType)Enum.Parse(typeof(TaskTriggerType), (string)e.Attribute("Type")))
                {
                    case TaskTriggerType.Daily:
                        t = new DailyTrigger((short)e.Attribute("DaysInterval"));
                        break;
                    case TaskTriggerType.Weekly:
                        t = new WeeklyTrigger((DaysOfTheWeek)(short)(int)e.Attribute("DaysOfWeek"), (short)(int)e.Attribute("WeeksInterval"));
                        break;
                    case TaskTriggerType.Monthly:
                        string days = (string)e.Attribute("DaysOfMonth");
                        t = new MonthlyTrigger(1, (MonthsOfTheYear)(short)(int)e.Attribute("MonthsOfYear"))
                        {
                            DaysOfMonth = days.Length == 0 ? new int[0] : days.Split(',').Select(int.Parse).ToArray(),
                            RunOnLastDayOfMonth = (bool)e.Attribute("RunOnLastDayOfMonth"),
                        };
                        break;
                    default:
                        t = new TimeTrigger();
                        break;
                }
                t.Enabled = (bool)e.Attribute("Enabled");
                t.StartBoundary = DateTime.Parse((string)e.Attribute("Start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                t.EndBoundary = DateTime.Parse((string)e.Attribute("End"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                t.Repetition.Interval = TimeSpan.ParseExact((string)e.Attribute("Interval"), "c", CultureInfo.InvariantCulture);
                td.Triggers.Add(t);
            }
            foreach (XElement e in task.Elements("Exec"))
            {
                td.Actions.Add(new ExecAction((string)e.Element("Command"), (string)e.Element("Arguments"), (string)e.Element("WorkingDirectory")));
            }
            return new Task(PathOf(file), td);
        }
    }
}

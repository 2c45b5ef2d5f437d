// Stand-in for the Windows Task Scheduler (the Microsoft.Win32.TaskScheduler managed wrapper):
// a task's definition, its actions and triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    public sealed class TaskDefinition
    {
        public TaskDefinition()
        {
            Triggers = new TriggerCollection();
            Actions = new ActionCollection();
            Settings = new TaskSettings();
            Principal = new TaskPrincipal();
            RegistrationInfo = new TaskRegistrationInfo();
        }

        public TriggerCollection Triggers { get; private set; }
        public ActionCollection Actions { get; private set; }
        public string Data { get; set; }
        public TaskSettings Settings { get; private set; }
        public TaskPrincipal Principal { get; private set; }
        public TaskRegistrationInfo RegistrationInfo { get; private set; }
    }

    public sealed class TaskSettings
    {
        public TaskSettings()
        {
            Enabled = true;
            DisallowStartIfOnBatteries = true;
        }

        public bool Enabled { get; set; }
        public bool RunOnlyIfIdle { get; set; }
        public bool DisallowStartIfOnBatteries { get; set; }
    }

    public sealed class TaskPrincipal
    {
        public TaskLogonType LogonType { get; set; }
        /// <summary>
        /// Internal here, so callers cannot set the account on the definition as they can with the
        /// library's public UserId; RegisterTaskDefinition writes it from its userId argument.
        /// </summary>
        internal string UserId { get; set; }
    }

    public sealed class TaskRegistrationInfo
    {
        public string Description { get; set; }
    }

    public abstract class Action
    {
    }

    public sealed class ExecAction : Action
    {
        public ExecAction(string path, string arguments = null, string workingDirectory = null)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public string Path { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }

        /// <summary>The command line the action starts.</summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(Arguments) ? Path : Path + " " + Arguments;
        }
    }

    public sealed class ActionCollection : IEnumerable<Action>
    {
        private readonly List<Action> items = new List<Action>();

        public int Count
        {
            get { return items.Count; }
        }

        public Action this[int index]
        {
            get { return items[index]; }
        }

        public TAction Add<TAction>(TAction action) where TAction : Action
        {
            items.Add(action);
            return action;
        }

        public IEnumerator<Action> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class TriggerCollection : IEnumerable<Trigger>
    {
        private readonly List<Trigger> items = new List<Trigger>();

        public int Count
        {
            get { return items.Count; }
        }

        public Trigger this[int index]
        {
            get { return items[index]; }
        }

        public TTrigger Add<TTrigger>(TTrigger trigger) where TTrigger : Trigger
        {
            items.Add(trigger);
            return trigger;
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public IEnumerator<Trigger> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class RepetitionPattern
    {
        /// <summary>
        /// Only Interval is kept; the library's pattern also has Duration and StopAtDurationEnd,
        /// and its IsSet looks at Duration as well.
        /// </summary>
        public TimeSpan Interval { get; set; }

        public bool IsSet()
        {
            return Interval != TimeSpan.Zero;
        }
    }

    public enum TaskTriggerType
    {
        /// <summary>
        /// Only these five types are defined, unlike the library's enum, which also has Event,
        /// Idle, Registration, Boot, Logon and other trigger types.
        /// </summary>
        Time = 1,
        Daily = 2,
        Weekly = 3,
        Monthly = 4,
        MonthlyDOW = 5,
    }

    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 0x1,
        Monday = 0x2,
        Tuesday = 0x4,
        Wednesday = 0x8,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40,
    }

    [Flags]
    public enum MonthsOfTheYear : short
    {
        January = 0x1,
        February = 0x2,
        March = 0x4,
        April = 0x8,
        May = 0x10,
        June = 0x20,
        July = 0x40,
        August = 0x80,
        September = 0x100,
        October = 0x200,
        November = 0x400,
        December = 0x800,
        AllMonths = 0xfff,
    }

    public abstract class Trigger
    {
        protected Trigger()
        {
            Enabled = true;
            StartBoundary = DateTime.Now;
            EndBoundary = DateTime.MaxValue;
            Repetition = new RepetitionPattern();
        }

        public DateTime StartBoundary { get; set; }
        public DateTime EndBoundary { get; set; }
        public bool Enabled { get; set; }
        public RepetitionPattern Repetition { get; private set; }
        public abstract TaskTriggerType TriggerType { get; }

        /// <summary>Whether the trigger starts on that day (at StartBoundary's time of day).</summary>
        internal abstract bool StartsOn(DateTime day);

        /// <summary>The first start at or after 'from' (repetitions within the day included), or MinValue.</summary>
        internal DateTime NextStart(DateTime from)
        {
            // Days are searched for five years ahead at most.
            for (DateTime day = (from > StartBoundary ? from : StartBoundary).Date; day <= from.Date.AddYears(5); day = day.AddDays(1))
            {
                if (day < StartBoundary.Date || !StartsOn(day))
                {
                    continue;
                }
                DateTime t = day + StartBoundary.TimeOfDay;
                // A repeated trigger starts again every Interval until the end of the day.
                while (t < from && Repetition.IsSet() && (t + Repetition.Interval).Date == day)
                {
                    t += Repetition.Interval;
                }
                if (t > EndBoundary)
                {
                    return DateTime.MinValue;
                }
                if (t >= from)
                {
                    return t;
                }
                if (TriggerType == TaskTriggerType.Time && !Repetition.IsSet())
                {
                    return DateTime.MinValue;
                }
            }
            return DateTime.MinValue;
        }
    }

    public sealed class TimeTrigger : Trigger
    {
        public override TaskTriggerType TriggerType
        {
            get { return TaskTriggerType.Time; }
        }

        // A time trigger starts once, on its start day; a repeated one repeats every day after.
        internal override bool StartsOn(DateTime day)
        {
            return day == StartBoundary.Date || Repetition.IsSet();
        }
    }

    public sealed class DailyTrigger : Trigger
    {
        public DailyTrigger(short daysInterval = 1)
        {
            DaysInterval = daysInterval;
        }

        public short DaysInterval { get; set; }

        public override TaskTriggerType TriggerType
        {
            get { return TaskTriggerType.Daily; }
        }

        internal override bool StartsOn(DateTime day)
        {
            return DaysInterval > 0 && (int)(day - StartBoundary.Date).TotalDays % DaysInterval == 0;
        }
    }

    public sealed class WeeklyTrigger : Trigger
    {
        public WeeklyTrigger(DaysOfTheWeek daysOfWeek = DaysOfTheWeek.Sunday, short weeksInterval = 1)
        {
            DaysOfWeek = daysOfWeek;
            WeeksInterval = weeksInterval;
        }

        public DaysOfTheWeek DaysOfWeek { get; set; }
        public short WeeksInterval { get; set; }

        public override TaskTriggerType TriggerType
        {
            get { return TaskTriggerType.Weekly; }
        }

        internal override bool StartsOn(DateTime day)
        {
            DateTime firstWeek = StartBoundary.Date.AddDays(-(int)StartBoundary.DayOfWeek);
            int week = (int)(day - firstWeek).TotalDays / 7;
            return WeeksInterval > 0 && week % WeeksInterval == 0
                && (DaysOfWeek & (DaysOfTheWeek)(1 << (int)day.DayOfWeek)) != 0;
        }
    }

    public sealed class MonthlyTrigger : Trigger
    {
        public MonthlyTrigger(int dayOfMonth = 1, MonthsOfTheYear monthsOfYear = MonthsOfTheYear.AllMonths)
        {
            DaysOfMonth = new[] { dayOfMonth };
            MonthsOfYear = monthsOfYear;
        }

        public int[] DaysOfMonth { get; set; }
        public MonthsOfTheYear MonthsOfYear { get; set; }
        public bool RunOnLastDayOfMonth { get; set; }

        public override TaskTriggerType TriggerType
        {
            get { return TaskTriggerType.Monthly; }
        }

        internal override bool StartsOn(DateTime day)
        {
            if ((MonthsOfYear & (MonthsOfTheYear)(1 << (day.Month - 1))) == 0)
            {
                return false;
            }
            return (DaysOfMonth != null && DaysOfMonth.Contains(day.Day))
                || (RunOnLastDayOfMonth && day.Day == DateTime.DaysInMonth(day.Year, day.Month));
        }
    }
}

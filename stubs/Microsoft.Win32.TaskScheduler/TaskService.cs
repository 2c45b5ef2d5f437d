// Stand-in for the Windows Task Scheduler (the Microsoft.Win32.TaskScheduler managed wrapper).
// Tasks are kept as one XML file per task under a folder: %SM_TASKSCHEDULER_DIR%, else
// <temp>/Microsoft.Win32.TaskScheduler. Registering, finding, reading and deleting tasks works;
// nothing is run by time (LastRunTime stays unset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.Win32.TaskScheduler
{
    public sealed class TaskService : IDisposable
    {
        public const string FolderVariable = "SM_TASKSCHEDULER_DIR";

        public TaskService()
        {
        }

        // All tasks of this stand-in live on this machine; the server name is not used.
        public TaskService(string targetServer)
        {
        }

        internal static string StoreRoot
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(FolderVariable);
                if (string.IsNullOrEmpty(dir))
                {
                    dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Microsoft.Win32.TaskScheduler");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public TaskFolder RootFolder
        {
            get { return new TaskFolder(this, "\\"); }
        }

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        /// <summary>Returns the task at the given path (or name in the root folder), or null.</summary>
        public Task GetTask(string taskPath)
        {
            string file = TaskStore.FileOf(taskPath);
            return File.Exists(file) ? TaskStore.Load(this, file) : null;
        }

        public Task[] FindAllTasks(Regex filter, bool searchAllFolders = true)
        {
            List<Task> found = new List<Task>();
            SearchOption option = searchAllFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (string file in Directory.GetFiles(StoreRoot, "*" + TaskStore.Extension, option))
            {
                Task task = TaskStore.Load(this, file);
                if (filter == null || filter.IsMatch(task.Name))
                {
                    found.Add(task);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Nothing is released here; the library's Dispose releases its connection to the Task
        /// Scheduler service.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class TaskFolder
    {
        private readonly TaskService service;
        private readonly string path;

        internal TaskFolder(TaskService service, string path)
        {
            this.service = service;
            this.path = path;
        }

        public TaskCollection Tasks
        {
            get { return new TaskCollection(service, path); }
        }

        public Task RegisterTaskDefinition(string path, TaskDefinition definition, TaskCreation createType, string userId,
            string password, TaskLogonType logonType, string sddl = null)
        {
            if (string.IsNullOrEmpty(path) || definition == null)
            {
                throw new ArgumentNullException(string.IsNullOrEmpty(path) ? "path" : "definition");
            }
            string file = TaskStore.FileOf(Combine(path));
            bool exists = File.Exists(file);
            if (exists && (createType & TaskCreation.Update) == 0)
            {
                throw new IOException("Cannot create a file when that file already exists: " + path);
            }
            if (!exists && (createType & TaskCreation.Create) == 0)
            {
                throw new FileNotFoundException("The system cannot find the file specified: " + path);
            }
            // password and sddl are not used here; the library passes them on to the scheduler
            // when it registers the task.
            definition.Principal.UserId = userId;
            definition.Principal.LogonType = logonType;
            TaskStore.Save(file, definition);
            return TaskStore.Load(service, file);
        }

        public void DeleteTask(string name, bool exceptionOnNotExists = true)
        {
            string file = TaskStore.FileOf(Combine(name));
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            else if (exceptionOnNotExists)
            {
                throw new FileNotFoundException("The system cannot find the file specified: " + name);
            }
        }

        private string Combine(string name)
        {
            return name.StartsWith("\\") ? name : path.TrimEnd('\\') + "\\" + name;
        }
    }

    public sealed class TaskCollection
    {
        private readonly TaskService service;
        private readonly string folder;

        internal TaskCollection(TaskService service, string folder)
        {
            this.service = service;
            this.folder = folder;
        }

        /// <summary>The task of that name in this folder, or null.</summary>
        public Task this[string name]
        {
            get { return service.GetTask(folder.TrimEnd('\\') + "\\" + name); }
        }
    }

    public sealed class Task
    {
        internal Task(string path, TaskDefinition definition)
        {
            Path = path;
            Definition = definition;
        }

        public string Path { get; private set; }

        public string Name
        {
            get { return Path.Substring(Path.LastIndexOf('\\') + 1); }
        }

        public TaskDefinition Definition { get; private set; }

        /// <summary>
        /// Read-only here, whereas the library's Task.Enabled can also be set to enable or disable
        /// the registered task.
        /// </summary>
        public bool Enabled
        {
            get { return Definition.Settings.Enabled; }
        }

        public TaskState State
        {
            // Only Ready or Disabled come out here; the library also reports Queued and Running.
            get { return Enabled ? TaskState.Ready : TaskState.Disabled; }
        }

        // Nothing runs a task here.
        public DateTime LastRunTime
        {
            get { return DateTime.MinValue; }
        }

        /// <summary>Earliest coming start of an enabled trigger, or DateTime.MinValue when there is none.</summary>
        public DateTime NextRunTime
        {
            get
            {
                DateTime next = DateTime.MinValue;
                if (!Enabled)
                {
                    return next;
                }
                DateTime now = DateTime.Now;
                foreach (Trigger trigger in Definition.Triggers)
                {
                    DateTime t = trigger.Enabled ? trigger.NextStart(now) : DateTime.MinValue;
                    if (t != DateTime.MinValue && (next == DateTime.MinValue || t < next))
                    {
                        next = t;
                    }
                }
                return next;
            }
        }
    }

    public enum TaskState
    {
        Unknown = 0,
        Disabled = 1,
        Ready = 3,
    }

    [Flags]
    public enum TaskCreation
    {
        /// <summary>
        /// ValidateOnly, Disable and the library's other creation flags are not defined here.
        /// </summary>
        Create = 2,
        Update = 4,
        CreateOrUpdate = 6,
    }

    public enum TaskLogonType
    {
        /// <summary>
        /// Only Password is defined; the library's enum also has S4U, InteractiveToken,
        /// ServiceAccount and other logon types.
        /// </summary>
        Password = 1,
    }
}

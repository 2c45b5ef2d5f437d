using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Management.Automation;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.Win32.TaskScheduler;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SnapMgrHelper;

namespace SmJobLauncher
{
    /// <summary>
    /// Entry point that runs one job command in a PowerShell runspace and reports the outcome
    /// through the process exit code.
    /// </summary>
    public static class SmJobLauncher
    {

        // Enum created to control the values which can be used 
        private enum WindowShowStyle : uint
        {
            /// <summary>Hides the window and activates another window.</summary>
            /// <remarks>See SW_HIDE</remarks>
            Hide = 0,

            /// <summary>Activates and displays a window. If the window is minimized or 
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when displaying the window 
            /// for the first time.</summary>
            /// <remarks>See SW_SHOWNORMAL</remarks>
            ShowNormal = 1,

            /// <summary>Activates the window and displays it as a minimized window.</summary>
            /// <remarks>See SW_SHOWMINIMIZED</remarks>
            ShowMinimized = 2,

            /// <summary>Maximizes the specified window.</summary>
            /// <remarks>See SW_MAXIMIZE</remarks>
            ShowMaximized = 3,

            /// <summary>Maximizes the specified window.</summary>
            /// <remarks>See SW_MAXIMIZE</remarks>
            Maximize = 3,

            /// <summary>Displays a window in its most recent size and position. 
            /// This value is similar to "ShowNormal", except the window is not 
            /// actived.</summary>
            /// <remarks>See SW_SHOWNOACTIVATE</remarks>
            ShowNormalNoActivate = 4,

            /// <summary>Activates the window and displays it in its current size 
            /// and position.</summary>
            /// <remarks>See SW_SHOW</remarks>
            Show = 5,

            /// <summary>Minimizes the specified window and activates the next 
            /// top-level window in the Z order.</summary>
            /// <remarks>See SW_MINIMIZE</remarks>
            Minimize = 6,

            /// <summary>Displays the window as a minimized window. This value is 
            /// similar to "ShowMinimized", except the window is not activated.</summary>
            /// <remarks>See SW_SHOWMINNOACTIVE</remarks>
            ShowMinNoActivate = 7,

            /// <summary>Displays the window in its current size and position. This 
            /// value is similar to "Show", except the window is not activated.</summary>
            /// <remarks>See SW_SHOWNA</remarks>
            ShowNoActivate = 8,

            /// <summary>Activates and displays the window. If the window is minimized or 
            /// maximized, the system restores it to its original size and position. 
            /// An application should specify this flag when restoring a minimized window.</summary>
            /// <remarks>See SW_RESTORE</remarks>
            Restore = 9,

            /// <summary>Sets the show state based on the SW_* value specified in the 
            /// STARTUPINFO structure passed to the CreateProcess function by the 
            /// program that started the application.</summary>
            /// <remarks>See SW_SHOWDEFAULT</remarks>
            ShowDefault = 10,

            /// <summary>Windows 2000/XP: Minimizes a window, even if the thread 
            /// that owns the window is not responding. This flag should only be 
            /// used when minimizing windows from a different thread.</summary>
            /// <remarks>See SW_FORCEMINIMIZE</remarks>
            ForceMinimized = 11
        }

        // This is the function which is used to hide the window
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);

        /// <summary>
        /// Windows Forms requires the main thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            int exitStatus = 0;

            // Parent directory path
            string dirJobLauncher = AppDomain.CurrentDomain.BaseDirectory;
            // Path.Combine with one argument returns it unchanged, so logs go to a "log" folder
            // under the executable's directory.
            string baseDirectory = Path.Combine(dirJobLauncher);
            string logDirectory = Path.Combine(baseDirectory, @"log");
            SnapMgrContracts.LogUtility.Initialize("JobLauncher.log", "Smcore", baseDirectory, logDirectory);
            SnapMgrContracts.LogUtility.WriteLog("Enter Job Launcher");

            string psScript = string.Empty;

            try
            {
                // Hiding the window for the JobLauncher
                try
                {
                    // A failure to hide the window is only logged and does not change the exit
                    // code.
                    Process myProc = Process.GetCurrentProcess();
                    IntPtr handle = myProc.MainWindowHandle;
                    ShowWindow(handle, WindowShowStyle.Hide);
                }
                catch (Exception logEx) 
                {
                    SnapMgrContracts.LogUtility.WriteLog("Error in Job Launcher" + logEx.Message);
                }

                // With no arguments psScript stays empty and the empty command is still passed to
                // the runspace.
                if (args != null && args.Length > 0)
                {
                    // Exactly three arguments, unless the first is "Get-SmCompatibilityFile", mean
                    // the third names a scheduled task whose action data holds the command; any
                    // other argument list is itself the command.
                    if (args.Length == 3 && !args[0].Equals("Get-SmCompatibilityFile"))
                    {
                        using (TaskService taskService = new TaskService())
                        {
                            string taskName = args[2];

                            if (string.IsNullOrEmpty(taskName))
                            {
                                SnapMgrContracts.LogUtility.WriteLog("Job Launcer : Scheduler Name is null or empty");
                                // An empty task name ends the run with exit code 0 and no command
                                // is invoked.
                                return exitStatus;
                            }
                            // Any exception from the lookup or from reading the task definition is
                            // caught below and turns into exit code -1.
                            Task task = taskService.GetTask(taskName.Trim());
                            psScript = task.Definition.Data;
                        }
                    }
                    else
                    {
                        psScript = args.AsDelimitedString(" ");
                    }
                }

                // Runspace created for the Powershell commandlets to be executed
                SmPsHelper pHelper = new SmPsHelper();
                pHelper.InitializeRunSpace(string.Empty);

                Collection<PSObject> pobjects = null;
                IList errors = null;
                // Invoking the commandlets
                pHelper.InvokeCmdlet(psScript, ref pobjects, ref errors);

                // Exception handling
                if (errors != null)
                {
                    string errorString = string.Empty;
                    foreach (var error in errors)
                    {
                        // Error texts are joined with no separator. The job fails only if the
                        // joined text is non-empty, so errors that all print as empty leave the
                        // exit code at 0.
                        errorString += error.ToString();
                    }

                    if (!string.IsNullOrEmpty(errorString))
                    {
                        throw new Exception(errorString);
                    }
                }
            }
            catch (Exception ex)
            {
                // psScript is empty here when the failure happened before the command was read.
                string message = string.Format("An error occured while executing SnapManager job.\nJob: {0}\nDetails: {1}",
                                               psScript, SnapMgrHelper.SmExceptionHandler.FormatEx(ex));
                SnapMgrContracts.LogUtility.WriteLog(message);
                exitStatus = -1;
            }
            // 0 means the command ran with no reported errors; -1 means an exception or a
            // non-empty error text.
            return exitStatus;
        }
    }
}

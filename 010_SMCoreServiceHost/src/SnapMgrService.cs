/*
 * Entry point of the Windows service process. The static constructor runs before Main: it hooks a
 * process-wide handler for unhandled exceptions and sets up logging in a "log" folder beside the
 * executable. Main then hands a single SnapMgrServiceHost to the service control manager and
 * blocks until it stops. RunInteractive is a console alternative that calls the protected OnStart
 * and OnStop through reflection, waiting for a key press in between.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Web.Http.SelfHost;
using GaldaLor.SnapManager.Log;
using System.Reflection;
using System.IO;
using SnapMgrContracts;
using SMCoreContracts;
using SnapMgrCoreService;
using SnapMgrHelper;
using System.Threading;
using System.Diagnostics;

namespace SMCoreServiceHost
{
    public static class SnapMgrService
    {
        private static readonly ILogger Log;

        static SnapMgrService()
        {
            // Subscribed first, so exceptions escaping on any thread of the process are written to
            // the log by UnhandledExceptionHandler.
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
            // Logs go under the assembly's own folder rather than the working directory, which for
            // a service is not the install folder.
            string logBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string logDirectory = Path.Combine(logBaseDirectory, "log");

            LogUtility.Initialize("SMCoreService.log", "SMCore", logBaseDirectory, logDirectory);
            Log = LoggingExtensions.Log<string>(typeof (SnapMgrService).FullName);
        }

        public static void Main()
        {
            Log.Info("SnapMgrService Starting");
            ServiceBase[] ServicesToRun = new ServiceBase[] { new SnapMgrServiceHost() };
            // ServiceBase.Run blocks until every service has stopped, so the next log line is
            // written only at shutdown.
            ServiceBase.Run(ServicesToRun);
            Log.Info("SnapMgrService Stopped");
        }

        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Fatal("Uncaught exception");
            // For an Exception, ToString includes its type, message and stack trace, so the full
            // failure is logged.
            Log.Fatal(e.ExceptionObject.ToString());
        }

        /// <summary>
        /// Calls to this method are dropped by the compiler unless the DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void RunInteractive(ServiceBase[] servicesToRun)
        {
            Log.Info("Services running in interactive mode.");

            // OnStart and OnStop are protected, hence the NonPublic lookup. Invoking the base
            // declaration still dispatches to each service's override.
            MethodInfo onStartMethod = typeof(ServiceBase).GetMethod(
                "OnStart",
                BindingFlags.Instance | BindingFlags.NonPublic);

            foreach (ServiceBase service in servicesToRun)
            {
                Log.Info("Starting {0}...", service.ServiceName);
                // An empty argument array, as when a service is started without parameters.
                onStartMethod.Invoke(service, new object[] { new string[] { } });
                Log.Info("Started");
            }

            Log.Info("Press any key to stop the services and end the process...");

            // Blocks until a key is pressed, so this needs an attached console.
            Console.ReadKey();

            MethodInfo onStopMethod = typeof(ServiceBase).GetMethod(
                "OnStop",
                BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (ServiceBase service in servicesToRun)
            {
                Log.Info("Stopping {0}...", service.ServiceName);
                onStopMethod.Invoke(service, null);
                Log.Info("Stopped");
            }

            Log.Info("All services stopped.");

            // Wait 2 seconds to allow any remaining threads to be stopped.
            Thread.Sleep(2000);
        }
    }
}

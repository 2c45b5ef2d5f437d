/*
 * Registers the Windows service with the system installer: one installer sets the account the
 * process runs under, the other sets the service name, display text and automatic start.
 */
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;
using SnapDrive.Pelnetia.Core.Storage;
using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Service
{
    /// <summary>
    /// RunInstaller(true) lets install tools such as installutil find and run this installer.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components = null;

        private ServiceProcessInstaller sdserviceProcessInstaller;
        private ServiceInstaller sdserviceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sdserviceProcessInstaller = new ServiceProcessInstaller();
            this.sdserviceInstaller = new ServiceInstaller();
            this.sdserviceProcessInstaller.Password = null;
            this.sdserviceProcessInstaller.Username = null;
            this.sdserviceInstaller.Description = "Manages and monitors SnapDrive";
            this.sdserviceInstaller.DisplayName = "SnapDrive Storage Management Service";
            this.sdserviceInstaller.ServiceName = "SnapDriveService";
            this.sdserviceInstaller.StartType = ServiceStartMode.Automatic;
            Installers.AddRange(new Installer[] { this.sdserviceProcessInstaller, this.sdserviceInstaller });
        }
    }
}

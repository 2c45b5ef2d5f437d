using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Web.Http.SelfHost;
using GaldaLor.SnapManager.Log;
using SnapMgrContracts;
using SMCoreContracts;
using SnapMgrCoreService;
using SnapMgrHelper;
using System.Configuration;

namespace SMCoreServiceHost
{
    /// <summary>
    /// RunInstaller(true) lets installutil find this class and run its installers when the assembly
    /// is installed or uninstalled.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The process installer sets the account as LocalSystem, so no user name or password is
        /// given. The service installer sets the name and start mode.
        /// </summary>
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        /// <summary>
        /// This ServiceName matches the one set in SnapMgrServiceHost.InitializeComponent, and the
        /// two are kept equal.
        /// </summary>
        private System.ServiceProcess.ServiceInstaller SnapMgrInstaller;

        /// <summary>
        /// Visual Studio requires a parameterless constructor.
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for the Component Designer support - do not
        /// modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.SnapMgrInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // SnapMgrService
            // 
            this.SnapMgrInstaller.Description = "SM Core Service";
            this.SnapMgrInstaller.DisplayName = "SnapManagerCoreService";
            this.SnapMgrInstaller.ServiceName = "SnapManagerCoreService";
            this.SnapMgrInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.SnapMgrInstaller});
        }

        #endregion
    }
}

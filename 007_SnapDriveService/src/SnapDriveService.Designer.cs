namespace SnapDrive.Service
{
    public class SnapDriveService : System.ServiceProcess.ServiceBase
    {
        private System.ComponentModel.IContainer components;

        public SnapDriveService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                SDServiceManager.Instance.Initialize();

            }
            finally
            {
                SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        protected override void OnStop()
        {
            try
            {
                SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger.LogBeginFunction();

                SDServiceManager.Instance.UnInitialize();

            }
            finally
            {
                SnapDrive.Pelnetia.Common.Logging.PelnetiaLogger.LogEndFunction();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "SnapDriveService";
        }

        #endregion
    }
}

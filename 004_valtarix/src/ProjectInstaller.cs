/*
 * Installer found by the installation tools through RunInstaller. It registers the program as an
 * automatically started Windows service that runs under the LocalSystem account.
 */
using System.Configuration.Install;

namespace valtarix {
    // -------------------------------------------------------------------------
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : Installer {
        // ---------------------------------------------------------------------
        //   Members
        //
        private System.ComponentModel.IContainer components;

        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;
        /// <summary>
        /// The service name it installs matches the ServiceName that Service sets in its own
        /// InitializeComponent.
        /// </summary>
        private System.ServiceProcess.ServiceInstaller serviceInstaller;

        // ---------------------------------------------------------------------
        //   ProjectInstaller
        //
        public ProjectInstaller() {
            InitializeComponent();
        }

        // ---------------------------------------------------------------------
        //   Dispose
        //
        protected override void Dispose(bool disposing) {
            // Nothing here assigns components, so this check normally leads straight to the base
            // disposal.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ---------------------------------------------------------------------
        //   Component Designer
        //
        void InitializeComponent() {
            this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
            this.serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;
            this.serviceInstaller.Description = "ValtaRix Service";
            this.serviceInstaller.DisplayName = "ValtaRix Service";
            this.serviceInstaller.ServiceName = "ValtaRix Service";
            this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            this.Installers.AddRange(new Installer[] {
                this.serviceProcessInstaller,
                this.serviceInstaller});
        }
    }
}

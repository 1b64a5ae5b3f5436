/*
 * Marked RunInstaller so installation tools use the service installers built in
 * InitializeComponent.
 */
using System.ComponentModel;
using System.Configuration.Install;

namespace NetSchedulerService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }

}

/*
 * Entry point. With exactly one argument, "install" or "uninstall" in any letter case, it installs
 * or removes the service and exits. Otherwise it runs SchedulerService under the service control
 * manager.
 */
using System;
using System.ServiceProcess;

namespace NetSchedulerService
{
    static class Program
    { 
        static void Main()
        {
            NoPCLImp.NoPLCImpementation.Init(null);

            String[] args = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable path at index 0, so Length 2 means exactly
            // one user argument.
            if (args != null && args.Length == 2)
            {
                if (args[1].ToLower() == "install")
                {
                    Win.Scheduler.API.InstallProgService();
                    return;
                }
                if (args[1].ToLower() == "uninstall")
                {
                    Win.Scheduler.API.UninstallProgService();
                    return;
                }
            }

            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
            { 
                new SchedulerService() 
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}

/*
 * Windows service shell. OnStart and OnStop forward to one static ServiceSchedulerManager, created
 * when the type is first used, calling Start(false) and Stop2.
 */
using System.ServiceProcess;


namespace NetSchedulerService
{
    public partial class SchedulerService : ServiceBase
    {
        static ServiceSchedulerManager _service = new ServiceSchedulerManager();
        public SchedulerService()
        {
            InitializeComponent();
        }
        protected override void OnStart(string[] args)
        {
            _service.Start(false);
        }
        protected override void OnStop()
        {
            _service.Stop2();
        }
    }
}

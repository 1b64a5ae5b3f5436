/*
 * Forwards each control-handover call to the static method of Win.Scheduler.API with the same name
 * and returns that method's result.
 */
using NetSchedulerService;
using Win.Scheduler;

namespace NetSchedulerService
{
    class NetServiceCommunication
    {
        internal void Server_ControlToUI()
        { API.Server_ControlToUI(); }
        internal void Server_CancelTakeControl()
        { API.Server_CancelTakeControl(); }
        internal bool Server_CheckClient()
        { return API.Server_CheckClient(); }
        internal bool Server_ControlToService()
        { return API.Server_ControlToService(); }
 
    }
}

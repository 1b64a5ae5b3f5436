/*
 * Declares the scheduler's channel-switch modes with fixed numeric values, and its error codes
 * where None is 0, OK is 1 and failures are negative.
 */
namespace ProvidersEngine.Scheduler
{
    public enum ESchedulerSetChannelMode { Normal = 0, Child = 2, BackgroundRecord = 3, Background2 = 6, NormalAndMute = 100 };

    /// <summary>
    /// Коды ошибок планировщика
    /// </summary>
    public enum EErrors
    {
        None = 0, 
        OK = 1, 
        Error = -2, 
        MsScheduler = -3, 
        SetChannelError = -100, 
        StartRecordError = -101, 
        StopRecordError = -102,
    }
}

namespace ProvidersEngine.Scheduler
{
    /// <summary>
    /// How scheduled tasks are run.
    /// </summary>
    public enum ESchedulerMode
    {
        Simple,
        MsScheduler,
        Service_Client,
        Service_Server,
    }
    /// <summary>
    /// Тип задачи планировщика
    /// </summary>
    public enum EType { Command = 1, Record = 2, Reminder = 3};
    /// <summary>
    /// Период для задачи
    /// </summary>
    public enum EPeriod { Once, EveryDay, EveryWeek };
    /// <summary>
    /// Команда для задачи
    /// </summary>
    public enum ECommand { None, ChangeChannel, StartRecord2, StopRecord, PowerOff, StandBy, Hibernate, Exit }
}

using System;
using BaseEngine;
using BaseTypes;

namespace ProvidersEngine.Scheduler
{
   /// <summary>
   /// What the scheduler asks of the program when a task is due.
   /// </summary>
   public interface ICommandPerformance
   {
      bool ICommandPerformance_Reminder(int ItemID, SReminderParams p);
      bool ICommandPerformance_DoCommand(int ItemID, ECommand cmd, string param);
      /// <summary>
      /// Opens the channel; null (and isError) on failure.
      /// </summary>
      Graph ICommandPerformance_SetChannel(SchedulerItem item, DateTime utcStartTime, SSetChannelParams p, out bool isError);
      /// <summary>
      /// Records the graph's channel until p.m_UtcEndOfClip; null on failure.
      /// </summary>
      RecordProcessID ICommandPerformance_StartRecord(SchedulerItem item, ChannelID chID, SRecordStartParams p);
      void ICommandPerformance_OnError(int ItemID, EErrors err);
      /// <summary>
      /// Starts (true) or stops (false) the engine.
      /// </summary>
      bool ICommandPerformance_EngineControl(bool start);

      bool AddMsSchedulerJob(SchedulerItem item);
      bool DeleteMsSchedulerJob(SchedulerItem item);
      void ResetAllProgSchedulerItems();
   }

   public class SSetChannelParams
   {
      public ChannelID m_ChannelID;
      public ESchedulerSetChannelMode m_Mode;
      public System.Collections.Generic.List<ProviderParams> m_DiseqTreeItems;
   }

   public class SRecordStartParams
   {
      public Graph m_GraphID;
      public string m_FileName;
      public DateTime m_UtcEndOfClip;
      public ECommand m_FinishAction;
   }
}

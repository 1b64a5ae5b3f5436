/*
 * Plain holder of four public fields; with no constructor, unset fields keep type defaults.
 */
using NoPCL;
using ProvidersEngine;

namespace ProvidersEngine.Scheduler
{
   public class SCreateInstanceParams2
   {
      public ICommandPerformance  m_pCommandPerformance;
      public bool                 m_PipMode;
      public ESchedulerMode       m_Mode;
      public PclFolder            m_DataPath;
   };
}

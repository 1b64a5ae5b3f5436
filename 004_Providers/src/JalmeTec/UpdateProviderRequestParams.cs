using System;
using System.Collections.Generic;

namespace JalmeTec
{
    /// <summary>
    /// A request to a provider for its update tasks.
    /// </summary>
    public class UpdateProviderRequestParams
    {
        public enum EIntervalMode
        {
            /// <summary>
            /// Update whatever the last update time.
            /// </summary>
            Always,
            /// <summary>
            /// Update the channel list whatever the last update time, and keep that time.
            /// </summary>
            ForList,
            /// <summary>
            /// Update only when the update interval has passed.
            /// </summary>
            ByInterval,
        }

        public List<Task> m_Tasks;
        public Task.EForceMode m_ForceMode;
        public EIntervalMode IntervalMode = EIntervalMode.ByInterval;
        public DateTime UtcNow = DateTime.UtcNow;
        public bool bNeedChannelList = true;

        public UpdateProviderRequestParams(List<Task> tasks, Task.EForceMode mode)
        {
            m_Tasks = tasks;
            m_ForceMode = mode;
        }
    }
}

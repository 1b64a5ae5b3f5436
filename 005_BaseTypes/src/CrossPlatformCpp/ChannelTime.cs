/*
 * Process-wide clock offset built from two static deltas that are added to the real UTC time.
 * OnChangeChannel sets the start delta and clears the time-shift delta. OnTimeShiftUpdate replaces
 * only the start delta, and OnVodTimeShiftUpdate sets only the time-shift delta.
 */
namespace CrossPlatformCpp
{
	using System;
	public class ChannelTime
	{
		private static TimeSpan m_ChannelStartDeltaTime = TimeSpan.Zero;
		private static TimeSpan m_TimeShiftDeltaTime = TimeSpan.Zero;
		public static TimeErrorHandler TimeError = null;
		public delegate void TimeErrorHandler(string error);
		public static DateTime UtcNow()
		{
			DateTime res = DateTime.UtcNow;
			// Adding a delta that pushes the result out of DateTime range throws, so that delta is
			// skipped and reported through TimeError.
			try
			{
				res += m_ChannelStartDeltaTime;
			}
			catch (Exception ex)
			{
				if (TimeError != null)
				{
					TimeError("ChannelStartDeltaTime=" +
							m_ChannelStartDeltaTime.Seconds.ToString() +
							"\n" +
							ex.ToString());
				}
			}

			try
			{
				res += m_TimeShiftDeltaTime;
			}
			catch (Exception ex)
			{
				if (TimeError != null)
				{
					TimeError("TimeShiftDeltaTime=" +
							m_TimeShiftDeltaTime.Seconds.ToString() +
							"\n" +
							ex.ToString());
				}
			}

			return res;
		}

		public static TimeSpan GetDeltaTime()
		{
			return m_ChannelStartDeltaTime + m_TimeShiftDeltaTime;
		}

		public static DateTime GetTimeForOtt()
		{
			// A zero start delta is reported as DateTime.MinValue, and the time-shift delta is
			// ignored.
			if (m_ChannelStartDeltaTime == TimeSpan.Zero)
			{
				return DateTime.MinValue;
			}
			else
			{
				return DateTime.UtcNow + m_ChannelStartDeltaTime;
			}
		}

		public static void OnChangeChannel(DateTime utcStartTime)
		{
			// If the channel started 10 minutes ago, the delta is -10 minutes.
			m_ChannelStartDeltaTime = (utcStartTime == DateTime.MinValue) ? TimeSpan.Zero : utcStartTime - DateTime.UtcNow;
			m_TimeShiftDeltaTime = TimeSpan.Zero;
		}

		public static void OnTimeShiftUpdate(DateTime utcViewTime, DateTime utcEngineStart, DateTime utcProviderStart)
		{
			TimeSpan tShift = TimeSpan.Zero;
			// For a view time 5 minutes back and a provider start 2 seconds after the engine
			// start, tShift is -5 minutes + 2 seconds.
			if (utcViewTime != DateTime.MinValue)
				tShift = utcViewTime - DateTime.UtcNow;
			if (utcProviderStart != DateTime.MinValue)
				tShift += utcProviderStart - utcEngineStart;

			m_ChannelStartDeltaTime = tShift;
		}

		/// <summary>
		/// With a zero start delta, UtcNow returns today's local midnight (in UTC) plus startTime,
		/// counting forward from there.
		/// </summary>
		public static void OnVodTimeShiftUpdate(TimeSpan startTime, DateTime utcStartTime)
		{
			// Start playback from 00:00
			m_TimeShiftDeltaTime = DateTime.Today.ToUniversalTime() - DateTime.UtcNow + startTime;
		}
	}
}

using System;

namespace BaseTypes
{
	/// <summary>
	/// One guide event of a channel.
	/// </summary>
	public class EpgEvent : IDisposable
	{
		public DateTime UtcTime;
		public DateTime UtcEndTime;
		public string Caption;
		public string Description;

		public void Dispose()
		{
			Caption = null;
			Description = null;
		}
	}
}

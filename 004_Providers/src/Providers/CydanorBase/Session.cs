/*
 * Holds the login session's identifiers; it counts as empty when the SID is empty, and as timed
 * out from three seconds before its UTC end time.
 */
using System;

namespace Providers.CydanorBase
{
	internal class Session
	{
		internal string m_SID = "";
		internal string m_SidName = "";
		internal string m_Portal = "";
		internal string m_Token = "";
		internal DateTime m_UtcEndOfSession = DateTime.MaxValue;
		
		internal bool IsEmpty
		{
			get
			{
				return  string.IsNullOrEmpty(m_SID);
			}
		}

		internal bool IsTimeOut
		{
			get
			{
                return m_UtcEndOfSession < DateTime.UtcNow + TimeSpan.FromSeconds(3);
			}
		}
	}
}

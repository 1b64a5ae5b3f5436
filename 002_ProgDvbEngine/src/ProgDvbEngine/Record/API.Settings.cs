namespace ProgDvbEngine.Record
{
	public partial class API
	{
        /// <summary>
        /// The folder the engine records into now; null when the engine gives none.
        /// </summary>
        public static string GetCurrentRecDirectory()
        {
            unsafe
            {
                char* buf = stackalloc char[260];
                if (!NativeMethods.Record_GetCurrentDirectory(buf, 260))
                {
                    return null;
                }
                return new string(buf);
            }
        }

        /// <summary>
        /// Only the record folders are read from the engine; the other settings keep their
        /// defaults. Never null.
        /// </summary>
        public static CRecordSettings GetSettings()
        {
            CRecordSettings s = new CRecordSettings();
            unsafe
            {
                TRecordSettings t = new TRecordSettings();
                if (NativeMethods.Record_GetSettings(&t))
                {
                    s.m_Directory1 = new string(t.m_Directory1);
                    s.m_Directory2 = new string(t.m_Directory2);
                    s.m_Directory3 = new string(t.m_Directory3);
                }
            }
            return s;
        }
	}
}

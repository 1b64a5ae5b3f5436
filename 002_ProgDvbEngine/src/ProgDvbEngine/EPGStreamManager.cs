/*
 * Stores one static EPG update callback and a static counter shared by all instances; setting the
 * callback resets the counter to 0.
 */
using BaseTypes;


namespace ProgDvbEngine
{
    public class EPGStreamManager
    {
        public delegate void COnEpgRecordUpdate(  NewEpgEventParams id, EpgEvent epg);
        public static COnEpgRecordUpdate OnEpgRecordUpdate = null;

        public static void SetCallbackFunc(COnEpgRecordUpdate c)
        {
            OnEpgRecordUpdate = c;
            TotalReceivedCounter = 0;
        }

        public static int TotalReceivedCounter = 0;

        public EPGStreamManager()
        {
        }
    }
}

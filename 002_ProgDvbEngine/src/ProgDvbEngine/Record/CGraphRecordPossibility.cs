/*
 * Fields saying whether recording is running, possible or downloadable, with the clip's URL and
 * extension.
 */
namespace ProgDvbEngine.Record
{
    public class CGraphRecordPossibility
    {
        public bool m_bIsRecodingNow;
        public bool m_bPossibleRecord;
        public bool m_bPossibleDownload;
        public string m_ClipUrl;
        public string m_ClipExt;
    }
}

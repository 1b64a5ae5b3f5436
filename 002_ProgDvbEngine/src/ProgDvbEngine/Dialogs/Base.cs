/*
 * Common dialog fields: an ID, a structure size and a result.
 */
namespace ProgDvbEngine.Dialogs
{
    public class Base
    {
        public EDialogID m_ID;
        public int m_StructSize;
        public EResult m_Result;
    }
}

/*
 * Dialog identifiers and results, both declared without members.
 */
namespace ProgDvbEngine.Dialogs
{
    public enum EDialogID
    {
    }

    public enum EResult
    {
    }
}

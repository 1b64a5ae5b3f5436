namespace ProgDvbEngine
{
    /// <summary>
    /// A menu page of a CAM, passed to CI.OnUpdateMenu.
    /// </summary>
    public class CIMenu
    {
    }

    public enum ECamSlotStatus
    {
    }
}

namespace ProgDvbEngine
{
    /// <summary>
    /// The window a graph renders into; the service runs without one.
    /// </summary>
    public class CVideoWindow
    {
    }
}

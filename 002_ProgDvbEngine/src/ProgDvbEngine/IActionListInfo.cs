namespace ProgDvbEngine
{
    /// <summary>
    /// The application's action list, which the engine hands remote-control keys to.
    /// </summary>
    public interface IActionListInfo
    {
        void SendRemoteControlKey(string key, bool b);
    }
}

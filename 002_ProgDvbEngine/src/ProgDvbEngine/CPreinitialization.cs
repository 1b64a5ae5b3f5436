namespace ProgDvbEngine
{
    /// <summary>
    /// What Engine.Preinitialization gives the engine before Start2: its config file and folder,
    /// where it writes logs and how much.
    /// </summary>
    public class CPreinitialization
    {
        public bool m_bNoGraphMode;
        public string m_ConfigFileName;
        public string m_ConfigPath2;
        public string m_LogsPath;
        public int m_LogLevel;
        public bool m_bCheckLastGoodExit;
    }
}

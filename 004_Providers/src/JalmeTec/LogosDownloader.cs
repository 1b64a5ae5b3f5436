namespace JalmeTec
{
    /// <summary>
    /// The cache of logos and film covers. Its downloads (VOD.VodLogos) are not in the build, so
    /// no cover is ever downloading.
    /// </summary>
    public class LogosDownloader
    {
        public static LogosDownloader _m = new LogosDownloader();

        public bool IsProcessIndicator
        {
            get { return false; }
        }
    }
}

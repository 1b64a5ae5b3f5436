namespace NoPCL
{
    /// <summary>
    /// A web client made by INoPCL.WebClient_Create; the implementation brings the proxy.
    /// </summary>
    public abstract class MyWebClient
    {
        public abstract byte[] DownloadData(string url);
    }
}

using System;

namespace Tools
{
    public class MyUrl
    {
        /// <summary>
        /// True only for an absolute http, https or ftp address (not a local file).
        /// </summary>
        public static bool IsUrlStrict(string url)
        {
            Uri u;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out u))
                return false;
            return u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps || u.Scheme == Uri.UriSchemeFtp;
        }
    }
}

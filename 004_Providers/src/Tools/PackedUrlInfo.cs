using System;
using System.Collections.Generic;
using BaseTypes;
using BaseEngine;

namespace Tools
{
    /// <summary>
    /// A channel URL may carry the HTTP headers of its stream after a '|', as
    /// "url|User-Agent=...&amp;Referer=...". The engine gets the plain URL and the headers apart.
    /// </summary>
    public class PackedUrlInfo
    {
        /// <summary>
        /// Returns null for a null channel (the engine then stops playing).
        /// </summary>
        public static Channel CopyOfChannelWithUnpackedUrl2(Channel ch, List<ProviderParams> diseqItems)
        {
            if (ch == null)
                return null;
            Channel copy = ch.CloneMe();
            int pos = string.IsNullOrEmpty(copy.m_Url) ? -1 : copy.m_Url.IndexOf('|');
            if (pos < 0)
                return copy;
            if (copy.m_TextDescription == null)
                copy.m_TextDescription = new ChannelDescription();
            foreach (string pair in copy.m_Url.Substring(pos + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0)
                    continue;
                string name = CfgString.ToLower(pair.Substring(0, eq).Trim());
                string value = Uri.UnescapeDataString(pair.Substring(eq + 1));
                if (name == "user-agent")
                    copy.m_TextDescription.m_IptvUserAgent = value;
                else if (name == "referer" || name == "referrer")
                    copy.m_TextDescription.m_IptvReferer = value;
            }
            copy.m_Url = copy.m_Url.Substring(0, pos);
            return copy;
        }
    }
}

/*
 * Adjusts a channel logo URL: an empty URL is returned unchanged, a channel name found in the
 * fixed list returns that list entry, and a URL starting with '/' gets rootUrl prepended.
 */
using System;
using BaseTypes;

namespace Providers.OTTBase
{
    class Logos
    {
        static string[] g_FixedNames = { };

        internal static string UpdateLogoUrl(string chName, string url, string rootUrl)
        {
            if (string.IsNullOrEmpty(url))
                return url;

            int ind = Array.IndexOf(g_FixedNames, chName.ToLower());
            if (ind >= 0)
                return g_FixedNames[ind];

            if (url[0] == '/')
                url = rootUrl + url;

            return url;
        }
    }
}

/*
 * Resolves a channel logo URL: an empty URL is returned as is, a name found in the fixed list is
 * returned in its place, and a URL starting with '/' gets rootUrl prepended.
 */
using System;

namespace Providers.CydanorBase
{
	internal class Logos
	{
		static string [] g_FixedNames = 
			{
			};

		internal static string UpdateLogoUrl(string chName, string url, string rootUrl)
		{
			if (string.IsNullOrEmpty(url))
			{
				return url;
			}

			int i = Array.IndexOf(g_FixedNames, chName.ToLower());
			if (i >=0)
			{
				return g_FixedNames[i];
			}
			if (url[0] == '/')
			{
				url = rootUrl + url;
			}
			return url;
		}
	}
}

/*
 * Resolves a codepage number to an Encoding. If the lookup throws, it logs the failing codepage
 * and falls back to UTF-8.
 */
using Providers;
using System.Text;

namespace Tools
{
    public class Encodings
    {
        public static Encoding GetEncoding(int codepage)
        {
            Encoding enc = null;
            try
            {
                enc = Encoding.GetEncoding(codepage);
            }
            catch
            {
                ProvidersManager._m.g_Log.WriteLine("Codepage error! " + codepage);
                enc = Encoding.UTF8;
            }
            return enc;
        }
    }
}

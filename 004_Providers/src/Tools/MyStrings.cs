/*
 * Provides static string helpers. The lenient parsers read leading digits and stop at the first
 * other character instead of throwing, and one of them parses a fixed-point decimal. Other helpers
 * give a local clock that falls back to UTC plus a cached offset, scan for right-to-left
 * characters, and format sizes, time zones and truncated text for display. CfgString cases and
 * parses text with a fixed en-US culture, so results don't follow the machine's locale. The
 * methods are independent of each other; the only shared state is the cached offset and the cached
 * culture.
 */
using System;
using NoPCL;
using System.Text;
using BaseTypes;

namespace Tools
{
    public class MyStrings
	{
        /// <summary>
        /// Decodes sr as Base64 holding UTF-8 text and uses lastTime as a memo across calls. A
        /// value of 1 means an earlier string failed to decode, so decoding is skipped and sr comes
        /// back unchanged. Any other value tries again, setting -1 on success or 1 on failure. Once
        /// 1 is set, a caller reusing the same variable never retries.
        /// </summary>
        public static string GetBase64OfString(string sr, ref int lastTime)
        {
            string retSr = "";
            if (lastTime == 1) // if last time we tried and its was not base64 - there is not need to check
                retSr = sr;
            else
            {
                try
                {
                    retSr = System.Text.UTF8Encoding.UTF8.GetString(Convert.FromBase64String(sr));
                    lastTime = -1; // recognized
                }
                catch
                { // if there is any errors - we get original string
                    retSr = sr;
                    lastTime = 1;
                }
            }

            return retSr;
        }
        /// <summary>
        /// Offset from UTC used only by the fallback in SafeDateTimeNow; it is computed once and
        /// guarded by _TimeZone_NotInited.
        /// </summary>
        private static System.TimeSpan _TimeZone = TimeSpan.FromHours(0);
        private static bool _TimeZone_NotInited = true;

        public MyStrings ()
		{
		}
        /// <summary>
        /// Reads an optional sign and then digits, stopping silently at the first non-digit.
        /// "-12a3" gives -12, while "abc" and "" give 0, and a sign counts only at index 0.
        /// </summary>
        public static
        int
        SafeToInt(string s)
        {
            int res = 0;
            int sign = 1;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                if (i == 0 && c == '+')
                    sign = +1;
                else
                    if (i == 0 && c == '-')
                        sign = -1;
                    else
                    {
                        if (c < '0' || c > '9')
                            break;
                        res = res * 10 + (c - '0');
                    }
            }
            return res * sign;
        }
        /// <summary>
        /// Reads leading digits only, with no sign, so "-5" gives 0 and "80x" gives 80; the sum is
        /// built in a uint and then narrowed to 16 bits.
        /// </summary>
        public static
        UInt16
        SafeToUInt16(string s)
        {
            uint res = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                if (c < '0' || c > '9')
                    break;
                res = res * 10 + (uint)(c - '0');
            }
            return (ushort) res;
        }
        /// <summary>
        /// Same digit scan as SafeToUInt16 without the narrowing.
        /// </summary>
        public static
        UInt32
        SafeToUInt32(string s)
        {
            uint res = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                if (c < '0' || c > '9')
                    break;
                res = res * 10 + (uint)(c - '0');
            }
            return res;
        }
        /// <summary>
        /// Reads a decimal with '.' or ',' as separator and returns it as an integer scaled by
        /// 10^pow, truncating extra fractional digits. For "12.345" with pow 2, res is 12345 and
        /// fracpos is 3, so res is divided by 10 and truncated to 1234. "-1,5" with pow 2 gives 15
        /// times 10, then -150.
        /// </summary>
        public static
        int
        SafeToDouble2(string s, int pow)
        {
            int res = 0;
            int sign = 1;
            int fracpos = -1; // not exists

            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                if (i == 0 && c == '-')
                    sign = -1;
                else if (c == '.' || c == ',')
                    fracpos = 0;
                else
                {
                    if (c < '0' || c > '9')
                        break;
                    res = res * 10 + (c - '0');
                    // fracpos restarts at 0 on every separator, so in "1.2.3" only the 3 counts as
                    // fractional and res 123 is read as 12.3.
                    if (fracpos >= 0)
                        fracpos++;
                }
            }

            // correct result by pow
            if (fracpos < 0)
                fracpos = 0;

            if (fracpos > pow)
                res = (int)(res / System.Math.Pow(10, fracpos - pow));
            else
                res = (int)(res * System.Math.Pow(10, pow - fracpos));

            return res * sign;
        }
        public static System.DateTime
        SafeDateTimeNow()
        {
            System.DateTime Ret;
            try
            {
                // If reading local time throws, the fallback adds the offset between
                // CurrentTimeZone local time and UTC, worked out on the first failure only. If
                // that also throws, the offset stays zero and the flag is still cleared, so it is
                // never retried.
                Ret = System.DateTime.Now;
            }
            catch
            {
                Ret = System.DateTime.UtcNow;
                if (_TimeZone_NotInited)
                {
                    try
                    {
                        System.TimeZone tz = System.TimeZone.CurrentTimeZone;
                        System.DateTime ut = Ret;
                        _TimeZone = tz.ToLocalTime(ut) - ut;
                    } catch {}
                    _TimeZone_NotInited = false;
                }
                Ret += _TimeZone;
            }
            return Ret;
        }
        /// <summary>
        /// A language flagged right-to-left answers true without scanning, an unknown language
        /// falls back to scanning s, and any other known language answers false.
        /// </summary>
        public static bool
        IsRTLPresent(string s, LanguageID  lng)
        {
            if (lng.IsRTL())
                return true;
            if (lng.IsUnknowLanguage())
                return IsRTLPresent(s);
            else
                return false;
        }
        /// <summary>
        /// Checks each UTF-16 char of s and returns true at the first one that falls in the listed
        /// ranges or single values; null or empty input gives false.
        /// </summary>
        public static bool
        IsRTLPresent(string s)
        {
            if (s == null)
                return false;
            var cs = s;
            for (var i = 0; i < cs.Length; i++) {
                var c = cs[i];
            
                // The outer bounds skip chars below the lowest listed value before the detailed
                // range tests.
                if (c >= 1470 && c <= 68479) {
                    if (c <= 2142 && (c == 1470 || c == 1472 || c == 1475 || c == 1478 ||
                        (c >= 1488 && c <= 1514) || (c >= 1520 && c <= 1524) || c == 1544 ||
                        c == 1547 || c == 1549 || c == 1563 || (c >= 1566 && c <= 1610) ||
                        (c >= 1645 && c <= 1647) || (c >= 1649 && c <= 1749) || (c >= 1765 && c <= 1766) ||
                        (c >= 1774 && c <= 1775) || (c >= 1786 && c <= 1805) || c == 1808 ||
                        (c >= 1810 && c <= 1839) || (c >= 1869 && c <= 1957) || c == 1969 ||
                        (c >= 1984 && c <= 2026) || (c >= 2036 && c <= 2037) || c == 2042 ||
                        (c >= 2048 && c <= 2069) || c == 2074 || c == 2084 || c == 2088 ||
                        (c >= 2096 && c <= 2110) || (c >= 2112 && c <= 2136) || c == 2142))
                        return true;
                    if (c == 8207 || (c >= 64285
                               && c <= 68479
                               && (c == 64285 || (c >= 64287 && c <= 64296) || (c >= 64298 && c <= 64310) ||
                                   (c >= 64312 && c <= 64316) || c == 64318 || (c >= 64320 && c <= 64321) ||
                                   (c >= 64323 && c <= 64324) || (c >= 64326 && c <= 64449) ||
                                   (c >= 64467 && c <= 64829) || (c >= 64848 && c <= 64911) ||
                                   (c >= 64914 && c <= 64967) || (c >= 65008 && c <= 65020) ||
                                   (c >= 65136 && c <= 65140) || (c >= 65142 && c <= 65276) ||
                                   (c >= 67584 && c <= 67589) || c == 67592 || (c >= 67594 && c <= 67637) ||
                                   (c >= 67639 && c <= 67640) || c == 67644 || (c >= 67647 && c <= 67669) ||
                                   (c >= 67671 && c <= 67679) || (c >= 67840 && c <= 67867) || (c >= 67872 && c <= 67897) ||
                                   c == 67903 || c == 68096 || (c >= 68112 && c <= 68115) || (c >= 68117 && c <= 68119) ||
                                   (c >= 68121 && c <= 68147) || (c >= 68160 && c <= 68167) ||(c >= 68176 && c <= 68184) ||
                                   (c >= 68192 && c <= 68223) || (c >= 68352 && c <= 68405) || (c >= 68416 && c <= 68437) ||
                                   (c >= 68440 && c <= 68466) || (c >= 68472 && c <= 68479))))
                        return true;
                }
            }
            return false;
        }
        public static
        string
        LimitWithElipsesOnWordBoundary(string str, int characterCount)
        {
            // Below 5 there is no room for an ellipsis, so the string is cut hard to
            // characterCount.
            if (characterCount < 5)
                return str.Substring(0, characterCount);

            // A string is left whole only if it fits in characterCount - 3 chars.
            if (str.Length <= characterCount - 3)
                return str;

            // With characterCount 20, the last space in the first 17 chars is found. A space at
            // index 11 to 16 cuts the text there and appends "…"; otherwise the text is cut at 17.
            // The ellipsis is a single char, so results are shorter than characterCount.
            int space = str.Substring(0, characterCount-3).LastIndexOf(' ');
            if (space > 0 && space > characterCount - 10)
                return str.Substring(0, space) + "…";

            return str.Substring(0, characterCount-3) + "…";
        }
        public static
        string
        ReplaceTechChars(string st)
        {
            // Each tab or line break becomes one space, so the length is unchanged.
            return st.Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ');
        }
        public static string 
        MyInt64SizeToString(Int64 size)
        {
            bool fl = false;
            string sz = "";
            // Writes three-digit groups separated by spaces, from the billions group down. Leading
            // zero groups are skipped until the first nonzero one, and after that every group is
            // zero-padded. 1234567 gives "1 234 567", and 0 gives "0" because the ones group is
            // always written; the trailing space is cut at the end.
            for (Int64 i = 1000000000; i > 0; i /= 1000)
            {
                int parcelSize = (int)((size / i) % 1000);
                if (fl)
                    sz += String.Format("{0:000} ", parcelSize);
                else if (parcelSize > 0 || i == 1)
                {
                    fl = true;
                    sz = parcelSize + " ";
                }
            }
            return sz.Substring(0, sz.Length - 1);
        }
        public static string 
        Int64SizeToMBytesString(Int64 size)
        {
            // Whole megabytes come from size >> 20 and the decimal part from the kilobyte
            // remainder. For 1572864 bytes, kbytes is 1536 and the remainder is 512; since kbytes
            // is at least 1000, one digit 512/100 = 5 is added, giving "1.5". 51200 bytes gives
            // "0.05", and a remainder of 0 adds no decimal.
            Int64 kbytes = size >> 10;
            string mbytes = MyInt64SizeToString(size >> 20);
            if ((kbytes % 1024) > 0)
            {
                if (kbytes < 100)
                    mbytes += "."+"0"+(kbytes % 1024) / 10;
                else if (kbytes < 1000)
                    mbytes += "."+((kbytes % 1024) / 10);
                else
                    mbytes += "."+Math.Min((kbytes % 1024) / 100, 9);
            }

            return mbytes;
        }
		/// <summary>
		/// Turns each "&lt;BR&gt;" back into CRLF, the inverse of HideSpecialCharsToText; neither
		/// method touches a lone \n.
		/// </summary>
		public static
		string
        ReturnSpecialCharsToText(string s)
        {
            string Ret = s.Replace ("<BR>", "\r\n");

            return Ret;
        }
        public static
        string
        HideSpecialCharsToText(string s)
        {
            string Ret = s.Replace("\r\n", "<BR>");

            return Ret;
        }
        public static string 
        TimeZoneString(System.TimeSpan tz)
        {
            string Ret;

            // Only whole hours are shown: -5 h gives "-05", +3 h gives "+03" and zero gives "0",
            // while minutes such as the 30 in +5:30 are dropped.
            if (tz == TimeSpan.Zero)
                Ret = "0";
            else if (tz < TimeSpan.Zero)
                Ret = "" + String.Format("{0:d2}", tz.Hours);
            else
                Ret = "+" + String.Format("{0:d2}", tz.Hours);
            return Ret;
        }
    };
    public class CfgString
	{
		public CfgString ()
		{
		}

        /// <summary>
        /// The en-US culture is fetched on first use and shared by all three methods, so casing and
        /// number parsing ignore the current culture.
        /// </summary>
        static
        System.Globalization.CultureInfo
        _EngCultureInfo;

        public static
        string
        ToLower(string s)
        {
            // Only ToLower passes null through; the other methods call straight on s.
            if (s == null)
                return s;
            if (_EngCultureInfo == null)
                _EngCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            return s.ToLower(_EngCultureInfo);
        }
        public static
        string
        ToUpper(string s)
        {
            if (_EngCultureInfo == null)
                _EngCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            return s.ToUpper(_EngCultureInfo);
        }
        public static
        double
        ToDouble(string s)
        {
            if (_EngCultureInfo == null)
                _EngCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            // Parses with en-US rules, so "1.5" is 1.5 whatever the machine's locale.
            return System.Convert.ToDouble(s, _EngCultureInfo);
        }
	};
}

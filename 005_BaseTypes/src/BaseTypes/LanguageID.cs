using System;

namespace BaseTypes
{
	/// <summary>
	/// An ISO 639-2 language code packed into the low 24 bits, first letter in the low byte.
	/// </summary>
	public struct LanguageID
	{
		public UInt32 UIntValue;

		static readonly string[] g_RTL = { "ara", "heb", "per", "fas", "urd", "yid" };

		string GetCode()
		{
			char[] c = new char[3];
			for (int i = 0; i < 3; i++)
				c[i] = char.ToLowerInvariant((char)((UIntValue >> (8 * i)) & 0xFF));
			return new string(c);
		}

		public bool IsRTL()
		{
			return Array.IndexOf(g_RTL, GetCode()) >= 0;
		}

		public bool IsUnknowLanguage()
		{
			return (UIntValue & 0xFFFFFF) == 0 || GetCode() == "und";
		}
	}
}

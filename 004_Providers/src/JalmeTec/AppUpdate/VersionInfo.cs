using System;
using System.Collections.Generic;

namespace JalmeTec.AppUpdate
{
	public class VersionInfo
	{
		public string TextSource;
		private string _version;

		private List<int> _versionNumbers = new List<int>();

		public VersionInfo(string version)
		{
			this.TextSource = version;
			// Null or empty input is stored and parsed as "0", while TextSource keeps the raw
			// value.
			bool flag = version == null || version == string.Empty;
			if (flag)
			{
				this._version = "0";
			}
			else
			{
				this._version = version;
			}
			this.parseVersion(this._version);
		}

		public int ComapareTo(VersionInfo v)
		{
			int num = Math.Min(v._versionNumbers.Count, this._versionNumbers.Count);
			for (int i = 0; i < num; i++)
			{
				int num2 = this._versionNumbers[i].CompareTo(v._versionNumbers[i]);
				bool flag = num2 != 0;
				if (flag)
				{
					return num2;
				}
			}
			// Extra parts on either side count only when positive, so "1.0.0" equals "1" and
			// missing trailing parts act as zero.
			for (int i = num; i < this._versionNumbers.Count; i++)
			{
				bool flag2 = this._versionNumbers[i] > 0;
				if (flag2)
				{
					return 1;
				}
			}
			for (int i = num; i < v._versionNumbers.Count; i++)
			{
				bool flag3 = v._versionNumbers[i] > 0;
				if (flag3)
				{
					return -1;
				}
			}
			return 0;
		}

		public static bool IsEqual(VersionInfo first, VersionInfo second)
		{
			return first.ComapareTo(second) == 0;
		}

		public static bool operator >(VersionInfo first, VersionInfo second)
		{
			return first.ComapareTo(second) > 0;
		}

		public static bool operator <(VersionInfo first, VersionInfo second)
		{
			return first.ComapareTo(second) < 0;
		}

		public override string ToString()
		{
			return this._version;
		}

		private void parseVersion(string version)
		{
			bool flag = version.Length > 0;
			if (flag)
			{
				char c = char.ToLower(version[version.Length - 1]);
				bool flag2 = c >= 'a' && c <= 'z';
				if (flag2)
				{
					version = version.Substring(0, version.Length - 1);
					// A trailing letter becomes one more numeric part, a=1 through z=26, so "1.2b"
					// parses as 1.2.2 and "1.2" equals "1.2a" minus one step.
					version = version + "." + ((int)(c - 'a') + 1).ToString();
				}
			}
			string[] array = version.Split(new char[]
			{
				'.'
			});
			foreach (string text in array)
			{
				// Each dot-separated part goes through SafeToInt, so non-numeric parts take
				// whatever value it returns.
				int item = Tools.MyStrings.SafeToInt(text);
				this._versionNumbers.Add(item);
			}
		}
	}
}

/*
 * Parses a version string into a list of integers and orders two versions by comparing those
 * integers part by part. The constructor falls back to "0" for null or empty input before parsing,
 * and the equality check and both operators go through ComapareTo.
 */
using System;
using System.Collections.Generic;

namespace JalmeTec.AppUpdate
{
	public class VersionInfo
	{
		/// <summary>
		/// Holds the input exactly as given, null included, while ToString returns the normalized
		/// text.
		/// </summary>
		public string TextSource;
		private string _version;

		private List<int> _versionNumbers = new List<int>();

		public VersionInfo(string version)
		{
			this.TextSource = version;
			if (version == null || version == string.Empty)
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
			int common = Math.Min(v._versionNumbers.Count, this._versionNumbers.Count);
			for (int i = 0; i < common; i++)
			{
				int cmp = this._versionNumbers[i].CompareTo(v._versionNumbers[i]);
				if (cmp != 0)
				{
					return cmp;
				}
			}
			for (int i = common; i < this._versionNumbers.Count; i++)
			{
				if (this._versionNumbers[i] > 0)
				{
					return 1;
				}
			}
			for (int i = common; i < v._versionNumbers.Count; i++)
			{
				if (v._versionNumbers[i] > 0)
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
			if (version.Length > 0)
			{
				// A trailing letter becomes an extra part holding its alphabet position, so "1.2b"
				// parses as 1, 2, 2.
				char c = char.ToLower(version[version.Length - 1]);
				if (c >= 'a' && c <= 'z')
				{
					version = version.Substring(0, version.Length - 1);
					version = version + "." + ((c - 'a') + 1).ToString();
				}
			}
			string[] parts = version.Split(new char[]
			{
				'.'
			});
			foreach (string part in parts)
			{
				this._versionNumbers.Add(Tools.MyStrings.SafeToInt(part));
			}
		}
	}
}

// Stand-in for the licence service (Arena.Core; it always refuses) and the version class (ELDENIA.ConversionLib).
using System;
using System.Linq;

namespace Arena.Core
{
	/// <summary>
	/// A licence job: the answer of the licence service to one check-out.
	/// </summary>
	public class Job
	{
		private readonly string m_Key;

		internal Job(string key)
		{
			m_Key = key;
		}

		public string GetErrorDescription()
		{
			return "No licence is available for '" + m_Key + "': the licence service refused the job.";
		}

		public int Number
		{
			get { return 0; }
		}
	}

	/// <summary>
	/// The licence service. No licence can be had here, so every check-out is refused.
	/// </summary>
	public class RSIFTA
	{
		private static readonly RSIFTA m_Instance = new RSIFTA();

		public bool CheckOutJob(string key, out Job job)
		{
			job = new Job(key);
			return false;
		}

		public static RSIFTA Inst
		{
			get { return m_Instance; }
		}
	}
}

namespace ELDENIA.ConversionLib
{
	/// <summary>
	/// A dotted version number ("major.minor..."); versions of one major number are compatible.
	/// </summary>
	public class VersionNumber
	{
		private readonly int[] m_Parts;

		public VersionNumber(string version)
		{
			int part = 0;
			string[] parts = (version ?? "").Split('.');
			if (parts.All(p => int.TryParse(p, out part)))
				m_Parts = parts.Select(int.Parse).ToArray();
		}

		public bool IsCompatible(VersionNumber other)
		{
			return m_Parts != null && other != null && other.m_Parts != null && m_Parts[0] == other.m_Parts[0];
		}
	}
}

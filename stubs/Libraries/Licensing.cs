// Stand-in for the licence service (Arena.Core; it always refuses) and the version class (ELDENIA.ConversionLib).
using System;

namespace Arena.Core
{
	public class Job
	{
		public string GetErrorDescription() { throw new NotImplementedException("area H"); }
		public int Number { get { throw new NotImplementedException("area H"); } }
	}

	public class RSIFTA
	{
		public bool CheckOutJob(string key, out Job job) { throw new NotImplementedException("area H"); }
		public static RSIFTA Inst { get { throw new NotImplementedException("area H"); } }
	}
}

namespace ELDENIA.ConversionLib
{
	public class VersionNumber
	{
		public VersionNumber(string version) { }
		public bool IsCompatible(VersionNumber other) { throw new NotImplementedException("area H"); }
	}
}

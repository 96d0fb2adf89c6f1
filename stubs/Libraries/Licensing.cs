// Stand-in for an outside library that cannot be had here (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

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

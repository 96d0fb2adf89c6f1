using System;

namespace ELDENIA.ADK.UI.Diagnostics
{
	public enum DiagAudience
	{
		Auto = 1,
		User = 2,
		Operator = 4,
		Engineer = 8,
		Developer = 16,
		Support = 32,
		Security = 64,
		System = 128,
		Trace = 256,
		Exception = 512,
	}

	public enum DiagSeverity
	{
		Debug = 1,
		Data = 2,
		TraceHigh = 4,
		Information = 8,
		Informational = 8,
		Minor = 16,
		Major = 32,
		Error = 64,
	}

	public class DiagnosticLogItem : Logging.LogItemBase
	{
		public DiagnosticLogItem(Exception exception) { }
		public DiagnosticLogItem(string message, DiagSeverity severity, DiagAudience audience) { }
		public DiagAudience Audience { get { throw new NotImplementedException("area D"); } }
		public DiagSeverity Severity { get { throw new NotImplementedException("area D"); } }
	}
}

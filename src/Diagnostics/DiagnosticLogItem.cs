using System;

namespace ELDENIA.ADK.UI.Diagnostics
{
	/// <summary>
	/// Who a log item is meant for.
	/// </summary>
	[Flags]
	public enum DiagAudience
	{
		/// <summary>
		/// Single bits, so one item can target several audiences: Operator|Developer is 20.
		/// </summary>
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

	/// <summary>
	/// How grave a log item is.
	/// </summary>
	[Flags]
	public enum DiagSeverity
	{
		Debug = 1,
		Data = 2,
		TraceHigh = 4,
		Information = 8,
		/// <summary>
		/// An alias of Information. Both share the value 8, so ToString of that value prints only
		/// one of the names.
		/// </summary>
		Informational = 8,
		Minor = 16,
		Major = 32,
		Error = 64,
	}

	/// <summary>
	/// A log entry: a message or an exception, with its severity and audience.
	/// </summary>
	public class DiagnosticLogItem : Logging.LogItemBase
	{
		/// <summary>
		/// The time the item was created, not the time it was written to the log.
		/// </summary>
		private readonly DateTime m_time = DateTime.Now;
		private readonly string m_message;

		/// <summary>
		/// Throws if exception is null. The full exception text becomes the message.
		/// </summary>
		public DiagnosticLogItem(Exception exception)
			: this(exception.ToString(), DiagSeverity.Error, DiagAudience.Exception)
		{
		}

		public DiagnosticLogItem(string message, DiagSeverity severity, DiagAudience audience)
		{
			m_message = message;
			Severity = severity;
			Audience = audience;
		}

		public DiagAudience Audience { get; private set; }

		public DiagSeverity Severity { get; private set; }

		/// <summary>
		/// The line written to a log: time, severity, audience and message.
		/// </summary>
		public override string ToString()
		{
			return m_time.ToString("yyyy-MM-dd HH:mm:ss") + " [" + Severity + "] [" + Audience + "] " + m_message;
		}
	}
}

using System;
using System.Diagnostics;

namespace ELDENIA.ADK.UI.Diagnostics
{
	/// <summary>
	/// Trace listener that forwards traced exceptions and log items to the diagnostics service.
	/// </summary>
	internal class TraceLogger : TraceListener
	{
		#region Class Constructor
		public TraceLogger()
		{
			// The listener registers itself on creation and only Dispose(true) removes it, so an
			// undisposed instance keeps receiving trace output.
			Trace.Listeners.Add(this);
		}
		#endregion

		#region Class Destructor
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				Trace.Listeners.Remove(this);
			}
			base.Dispose (disposing);
		}
		#endregion

		public override void Write(string message)
		{
			//This method is specified to override the Write method so that 
			//no writing method is used for the trace method (i.e. the result 
			//of a call to Trace). This will prevent the writing of anything 
			//until a call to WriteLine is made.
		}

		public override void WriteLine(string message)
		{
			//ignore diagnostic messages coming via the .NET trace facility mechanism.
		}
		
		/// <summary>
		/// Only exceptions and log items are forwarded, exceptions being wrapped first. Other
		/// objects are dropped.
		/// </summary>
		public override void WriteLine(object o)
		{
			try
			{
				if(o is Exception)
				{
					DiagnosticsService.Instance.LogItem(new DiagnosticLogItem(o as Exception));
				}
				else if (o is DiagnosticLogItem)
				{
					DiagnosticsService.Instance.LogItem(o as DiagnosticLogItem);
				}
			}
			catch
			{
				//guard against problems with a downed DiagnosticsService or its related views.
			}
		}

	}
}

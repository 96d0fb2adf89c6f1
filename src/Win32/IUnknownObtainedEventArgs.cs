using System;

namespace ELDENIA.ADK.UI.Win32
{
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	/// <summary>
	/// Passes the site object through as a plain object, with no COM reference handling here.
	/// </summary>
	public class IUnknownObtainedEventArgs : EventArgs
	{
		private object siteUnknown;

		public IUnknownObtainedEventArgs(object siteUnknown)
		{
			// Stored as given, and may be null.
			this.siteUnknown = siteUnknown;
		}

		/// <summary>Gets the IUnknown object got from IOleWindow and implemented by a .NET dialog and 
		/// hooked with subclassing</summary>
		public object SiteUnknown
		{
			get
			{
				return siteUnknown;
			}
		}
	}
}

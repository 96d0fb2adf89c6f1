using System;

namespace ELDENIA.ADK.UI.Win32
{

#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	/// <summary> Provides data for the event of validation failed </summary>
	public class ValidateFailedEventArgs
	{
		/// <summary>The text that is validated but invalid</summary>
		private string invalidText;

		/// <summary>Dismiss the validated text or not, usually true when this class is 
		/// used as the base class of 
		/// feature validators.</summary>
		private bool dismissDialog;

		/// <summary> Initializes a new instance of ValidateFailedEventArgs class </summary>
		/// <param name="invalidText">The invalid text</param>
		public ValidateFailedEventArgs(string invalidText)
		{
			// dismissDialog starts false. Handlers change it through DismissDialog.
			this.invalidText = invalidText;
		}

		/// <summary>Gets the text that is validated but invalid</summary>
		public string InvalidText
		{
			get
			{
				return invalidText;
			}
		}

		/// <summary>Dismiss the validated text or not,usually true when this class is used
		/// as the base class of feature validators</summary>
		public bool DismissDialog
		{
			get
			{
				return dismissDialog;
			}
			// Writable so a handler can report its choice back to the code that raised the
			// failure.
			set
			{
				dismissDialog = value;
			}
		}
	}
}

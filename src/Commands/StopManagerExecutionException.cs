using System;

namespace ELDENIA.ADK.UI.Commands
{
	/// <summary>
	/// Thrown by a command that ends the run (the main window is not shown).
	/// </summary>
	public class StopManagerExecutionException : Exception
	{
		/// <summary>
		/// Carries no message and no inner exception.
		/// </summary>
		public StopManagerExecutionException()
		{
		}
	}
}

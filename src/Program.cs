/*
 * Creates ApplicationCommands from the arguments, then runs the message loop on the manager's
 * Parent form and disposes the manager afterward.
 */
using System;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Commands;

namespace ELDENIA.ADK.UI
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			new ApplicationCommands(args);
			// A StopManagerExecutionException thrown while creating or running the manager is
			// swallowed, so Main simply returns.
			try
			{
				using (CServiceManager manager = new CServiceManager())
					Application.Run(manager.Parent);
			}
			catch (StopManagerExecutionException)
			{
			}
		}
	}
}

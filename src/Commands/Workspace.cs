using System.Windows.Forms;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Macros;

namespace ELDENIA.ADK.UI.Commands
{
	/// <summary>
	/// Keep this name matching the string CommandName returns, so both refer to the same command.
	/// </summary>
	[CommandAttribute("workspace")]
	public class Workspace : CommandOption
	{
		#region Constructors

		public Workspace(string[] args)
			: base(args)
		{
			// Registers argument position 0 as a parameter; the help text below calls it the
			// WorkspaceDocument.
			Params.Add(new CommandParameter(0, args));
		}


		#endregion
		#region Member Functions
		#region Base Class Implementation

		/// <summary>
		/// Read-only property that returns the command name this class controls.
		/// </summary>
		public override string CommandName
		{
			get { return "workspace"; }
		}
		/// <summary>
		/// Read-only property that returns the command description 
		/// that can be displayed as command help.
		/// </summary>
		public override string CommandDescription
		{
			get { return "/" + CommandName + " <WorkspaceDocument> - loads workspace file."; }
		}
		#endregion

		#endregion
	}
}

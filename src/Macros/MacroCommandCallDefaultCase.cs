using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandCallDefaultCase.
	/// </summary>
	public class MacroCommandCallDefaultCase : MacroCommand
	{
		/// <summary>
		/// <see cref="MacroCommandSub.MacroCommandSub"/>
		/// </summary>
		public MacroCommandCallDefaultCase() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandCallDefaultCase(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}
        
		#region MacroCommand overrides
		/// <summary>
		/// <see cref="MacroCommand"/>
		/// </summary>
		public override string CommandID
		{
			get{ return "callDefaultCase"; }
		}
        
		/// <summary>
		/// <see cref="Macros.MacroCommand.Execute(MacroCommand)"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// This command must sit directly inside a case whose parent is a switch. Any other
			// placement ends in the usage error below.
			MacroCommandCase caseCmd = Parent as MacroCommandCase;
			if(caseCmd != null)
			{
				MacroCommandSwitch switchCmd = caseCmd.Parent as MacroCommandSwitch;
				if(switchCmd != null)
				{
					MacroCommandDefault defCmd = switchCmd.FindDefault();
					if(defCmd != null)
					{
						// The switch's default runs first, and then the calling case is flagged so
						// that its remaining commands are skipped.
						defCmd.Execute(this);
						caseCmd.StopSubExecution = true;
						return;
					}
					else
					{
						throw new Exception("Default case command not found.");
					}
				}
			}
			throw new Exception("Incorrect callDefaultCase command usage.");
		}
		#endregion
	}
}

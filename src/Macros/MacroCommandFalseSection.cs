using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandFalseSection.
	/// </summary>
	public class MacroCommandFalseSection : MacroCommandSub
	{
		/// <summary>
		/// <see cref="MacroCommandSub.MacroCommandSub"/>
		/// </summary>
		public MacroCommandFalseSection() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandFalseSection(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}
        
		#region MacroCommand overrides
		/// <summary>
		/// <see cref="MacroCommand.CommandID"/>
		/// </summary>
		public override string CommandID
		{
			get{ return "false"; }
		}
        
		/// <summary>
		/// <see cref="MacroCommand.Execute(MacroCommand)"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// The parent guard runs before anything else, so a misplaced false section throws
			// without executing its children or clearing its variables.
			if(!(Parent is MacroCommandCheck))
			{
				throw new Exception("False command parent can be check command only!");
			}
			// Sub execution clears this section's variables and runs each non-sub child until a
			// break sets the stop flag.
			base.Execute(caller);
		}
		#endregion
	}
}

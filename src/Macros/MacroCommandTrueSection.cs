using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandTrueSection.
	/// </summary>
	public class MacroCommandTrueSection : MacroCommandSub
	{
		/// <summary>
		/// <see cref="MacroCommandSub.MacroCommandSub"/>
		/// </summary>
		public MacroCommandTrueSection() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandTrueSection(MacroCommand parent, 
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
			get{ return "true"; }
		}
        
		/// <summary>
		/// <see cref="MacroCommand.Execute(MacroCommand)"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// The parent guard comes first, so a misplaced true section throws before its
			// variables are cleared or any child runs.
			if(!(Parent is MacroCommandCheck))
			{
				throw new Exception("True command parent can be check command only!");
			}
			// Sub execution clears this section's variables, skips nested subs and stops at a
			// break.
			base.Execute(caller);
		}
		#endregion
	}
}

using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandBreak.
	/// </summary>
	public class MacroCommandBreak : MacroCommand
	{
		/// <summary>
		/// <see cref="MacroCommand"/>
		/// </summary>
		public MacroCommandBreak() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandBreak(MacroCommand parent, 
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
			// The enclosing sub reads this flag after each child command and stops its loop, so
			// any commands after the break in that sub are skipped.
			get{ return "break"; }
		}

		/// <summary>
		/// <see cref="MacroCommand.Execute"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// Only the direct parent is checked. A break nested inside a check or switch within a
			// sub does not reach the outer sub.
			MacroCommandSub parentSub = Parent as MacroCommandSub;
			if(parentSub != null)
			{
				parentSub.StopSubExecution = true;
			}
			else
			{
				throw new Exception("Syntax error. Break command can be used under sub command only!");
			}
		}
		#endregion
	}
}

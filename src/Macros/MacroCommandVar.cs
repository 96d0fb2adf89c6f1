namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandVar.
	/// </summary>
	public class MacroCommandVar : MacroCommandVariable
	{
		/// <summary>
		/// <see cref="MacroCommandVariable.MacroCommandVariable"/>
		/// </summary>
		public MacroCommandVar() : base()
		{}
        
		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandVar(MacroCommand parent, 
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
			// "var" here is the element id for declaring a variable. The switch command's "var"
			// attribute is separate: it holds the name of a variable to look up.
			get{ return "var"; }
		}
		#endregion
	}
}

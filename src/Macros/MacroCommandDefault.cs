namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandDefault.
	/// </summary>
	public class MacroCommandDefault : MacroCommandSub
	{
		/// <summary>
		/// <see cref="MacroCommandSub.MacroCommandSub"/>
		/// </summary>
		public MacroCommandDefault() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandDefault(MacroCommand parent, 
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
			// A switch runs the first default it finds when no case matches. This class uses the
			// inherited sub execution, so local variables are cleared and nested sub commands are
			// skipped.
			get{ return "default"; }
		}
		#endregion
	}
}

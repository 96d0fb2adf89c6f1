namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandValue.
	/// </summary>
	public class MacroCommandValue : MacroCommandExpression
	{
		/// <summary>
		/// Command attribute for value.
		/// </summary>
		protected const string _RETURN = "return";

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		public MacroCommandValue() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandValue(MacroCommand parent, 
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
			get{ return "value"; }
		}
        
		/// <summary>
		/// <see cref="Macros.MacroCommandExpression.Execute"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// The return value is the attribute text as-is, with no conversion. Without a "return"
			// attribute, ReturnValue keeps whatever it held before this run.
			MacroCommandAttr ret = Attributes[_RETURN];
			if(ret != null)
			{
				ReturnValue = ret.Value;
			}
		}
		#endregion

		/// <summary>
		/// Creates the value command with return value.
		/// </summary>
		/// <param name="returnVal"> Return value for created command.</param>
		/// <returns> MacroCommandValue instance.</returns>
		public static MacroCommandValue Create(string returnVal)
		{
			// The attribute is added to the collection the constructor created. A later Execute
			// copies returnVal into ReturnValue unchanged.
			return new MacroCommandValue() { Attributes = {  new MacroCommandAttr(MacroCommandValue._RETURN, returnVal) } };
		}
	}
}

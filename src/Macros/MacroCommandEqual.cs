namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandEqual.
	/// </summary>
	public class MacroCommandEqual : MacroCommandOperator
	{
		/// <summary>
		/// <see cref="MacroCommandBoolExpression"/>
		/// </summary>
		public MacroCommandEqual() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommandOperator.MacroCommandOperator"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandEqual(MacroCommand parent, 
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
			get{ return "equal"; }
		}
        
		/// <summary>
		/// <see cref="MacroCommand.Execute"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// With fewer than two operands the result is true.
			bool result = true;
			if( Commands != null && Commands.Count > 1)
			{
				string comp = EvaluateCommand(Commands[0]);
				for(int i = 1; i < Commands.Count; i++)
				{
					string next = EvaluateCommand(Commands[i]);
					// Each value is compared with the previous one using ordinal ==; "a","a","b"
					// is false at the third.
					result &= (comp == next);
					comp = next;
					// With Optimize, the remaining operands are not evaluated after a mismatch.
					if(Optimize && !result)
					{
						break;
					}
				}
			}
			ReturnValue = result;
		}
		#endregion
	}
}

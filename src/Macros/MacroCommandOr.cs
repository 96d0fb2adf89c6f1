using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandOr.
	/// </summary>
	public class MacroCommandOr : MacroCommandOperator
	{
		/// <summary>
		/// <see cref="MacroCommandBoolExpression"/>
		/// </summary>
		public MacroCommandOr() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommandOperator.MacroCommandOperator"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandOr(MacroCommand parent, 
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
			get{ return "or"; }
		}
        
		/// <summary>
		/// <see cref="MacroCommand.Execute"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// Starts false, so an empty command list yields false. Each operand's result is then
			// ORed in.
			ReturnValue = false;
			foreach(MacroCommand cmd in Commands)
			{
				MacroCommandBoolExpression boolCmd = cmd as MacroCommandBoolExpression;
				if(boolCmd != null)
				{
					// Each operand runs with this command as its caller before its result is read.
					boolCmd.Execute(this);
					ReturnValue |= boolCmd.ReturnValue;
					// With Optimize set, evaluation stops at the first true operand. Later
					// operands are then not executed at all.
					if(Optimize && ReturnValue)
					{
						break;
					}
				}
				else
				{
					// A child that is not a boolean expression aborts the evaluation, even if
					// earlier operands have already run.
					throw new Exception("Or command can contain boolean expressions only!");
				}
			}
		}
		#endregion
		/// <summary>
		/// Creates the or operator command.
		/// </summary>
		/// <param name="optimize"> True if operator should be optimized.</param>
		/// <returns> MacroCommandOr instance.</returns>
		public static MacroCommandOr Create(bool optimize)
		{
			// The flag travels as an attribute string produced by bool.ToString, either "True" or
			// "False".
			return new MacroCommandOr(null, new[] { new MacroCommandAttr(MacroCommandOr._OPTIMIZE, optimize.ToString()) }, null);
		}
	  }
}

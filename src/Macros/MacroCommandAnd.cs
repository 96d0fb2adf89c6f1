using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandAnd.
	/// </summary>
	public class MacroCommandAnd : MacroCommandOperator
	{
		/// <summary>
		/// <see cref="MacroCommandBoolExpression"/>
		/// </summary>
		public MacroCommandAnd() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommandOperator.MacroCommandOperator"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandAnd(MacroCommand parent, 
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
			get{ return "and"; }
		}
        
		/// <summary>
		/// <see cref="MacroCommand.Execute"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// Starts true, so an and with no sub commands is true.
			ReturnValue = true;
			foreach(MacroCommand cmd in Commands)
			{
				MacroCommandBoolExpression boolCmd = cmd as MacroCommandBoolExpression;
				if(boolCmd != null)
				{
					boolCmd.Execute(this);
					ReturnValue &= boolCmd.ReturnValue;
					// With Optimize, operands after the first false are not executed, so their
					// side effects are skipped.
					if(Optimize && !ReturnValue)
					{
						break;
					}
				}
				else
				{
					// Thrown only when the non-boolean command is reached; an earlier false under
					// Optimize stops first.
					throw new Exception("And command can contain boolean expressions only!");
				}
			}
		}
		#endregion

		/// <summary>
		/// Creates the and operator command.
		/// </summary>
		/// <param name="optimize"> True if operator should be optimized.</param>
		/// <returns> MacroCommandAnd instance.</returns>
		public static MacroCommandAnd Create(bool optimize)
		{
			// The flag is stored as bool.ToString(), i.e. "True" or "False".
			return new MacroCommandAnd(null, new[] { new MacroCommandAttr(MacroCommandAnd._OPTIMIZE, optimize.ToString()) }, null);
		}
	}
}

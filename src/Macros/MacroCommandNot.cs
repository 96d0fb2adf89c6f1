using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandNot.
	/// </summary>
	public class MacroCommandNot : MacroCommandOperator
	{
		/// <summary>
		/// <see cref="MacroCommandBoolExpression"/>
		/// </summary>
		public MacroCommandNot() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommandOperator.MacroCommandOperator"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandNot(MacroCommand parent, 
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
			get{ return "not"; }
		}
        
		/// <summary>
		/// <see cref="MacroCommand.Execute"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// A null or empty Commands, or more than one child, gets the "only one sub command"
			// error. A single child that is not a bool expression gets the other error.
			if(Commands != null && Commands.Count == 1)
			{
				MacroCommandBoolExpression boolCmd = Commands[0] as MacroCommandBoolExpression;
				if(boolCmd != null)
				{
					// The child's result is negated. The optimize flag from the base class is not
					// consulted here.
					ReturnValue = !EvaluateBoolCommand(boolCmd);
				}
				else
				{
					throw new Exception("Not operator can be used on bool expressions only!");
								   }
			}
			else
			{
				throw new Exception("Not operator supports only one sub command.");
			}
		}
		#endregion
	}
}

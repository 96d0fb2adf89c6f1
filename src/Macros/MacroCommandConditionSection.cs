using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandConditionSection.
	/// </summary>
	public class MacroCommandConditionSection : MacroCommandBoolExpression
	{
		/// <summary>
		/// <see cref="MacroCommandBoolExpression.MacroCommandBoolExpression"/>
		/// </summary>
		public MacroCommandConditionSection() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommandBoolExpression.MacroCommandBoolExpression"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandConditionSection(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}
        
		#region MacroCommand overrides
		/// <summary>
		/// <see cref="MacroCommand"/>
		/// </summary>
		public override string CommandID
		{
			get{ return "condition"; }
		}
        
		/// <summary>
		/// <see cref="MacroCommand"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// The check is required as the direct parent. Execution outside a check throws before
			// any child is evaluated.
			if(!(Parent is MacroCommandCheck))
			{
				throw new Exception("Condition command parent can be check command only!");
			}
			// Exactly one child is allowed, and it must be a bool expression. Zero children,
			// several children, or another evaluable type all throw.
			if(Commands.Count != 1 || 
				!(Commands[0] is MacroCommandBoolExpression))
			{
				throw new Exception("Condition command must contain just one condition!");
			}
			Commands[0].Execute(this);
			ReturnValue = ((MacroCommandBoolExpression)Commands[0]).ReturnValue;
		}
		#endregion
	}
}

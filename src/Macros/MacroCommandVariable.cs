using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandVariable.
	/// </summary>
	public abstract class MacroCommandVariable : MacroCommand
	{
		/// <summary>
		/// Name attribute name.
		/// </summary>
		protected const string _NAME = "name";
        
		/// <summary>
		/// Variable value attribute name.
		/// </summary>
		protected const string _VALUE = "value";

		/// <summary>
		/// Variable name.
		/// </summary>
		protected string m_varName;

		/// <summary>
		/// Variable value.
		/// </summary>
		protected string m_varValue;

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		public MacroCommandVariable() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandVariable(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}
        
		#region MacroCommand overrides
		/// <summary>
		/// <see cref="MacroCommand.Execute"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// A name attribute is required. Without one, Execute throws before anything else is
			// recorded.
			MacroCommandAttr name = Attributes[_NAME];
			if(name != null)
			{
				m_varName = name.Value;
				MacroCommandAttr val = Attributes[_VALUE];
				// An explicit value attribute wins over any sub-command. The expression is used
				// only when the value attribute is absent.
				if(val != null)
				{
					m_varValue = val.Value;
				}
				else
				{
					// Only exactly one sub-command counts as the value expression. With zero or
					// several, the value stays as it was, which is null unless set earlier.
					if(Commands != null && Commands.Count == 1)
					{
						//must be the expression command
						Commands[0].Execute(this);
						// A sub-command that is not IEvaluable is still executed but supplies no
						// value.
						IEvaluable eval = Commands[0] as IEvaluable;
						if(eval != null)
						{
							VarValue = eval.ReturnValue;
						}
					}
				}
			}
			else
			{
				throw new Exception("Variable incorrectly defined!");
			}
			// Every execution calls Add again, so executing the same variable twice registers it
			// twice with its sub parent.
			MacroCommandSub subParent = Parent as MacroCommandSub;
			if(subParent != null)
				subParent.Variables.Add(this);
		}
		#endregion
		/// <summary>
		/// Gets the variable name.
		/// </summary>
		public string VarName
		{
			get{ return m_varName; }
		}
        
		/// <summary>
		/// Gets or sets the variable value.
		/// </summary>
		public string VarValue
		{
			get { return m_varValue; }
			set {	m_varValue = value; }
		}
	}
}

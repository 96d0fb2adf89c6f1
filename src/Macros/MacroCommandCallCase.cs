using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCallCase.
	/// </summary>
	public class MacroCommandCallCase : MacroCommand
	{
		/// <summary>
		/// Case value attribute name.
		/// </summary>
		protected const string _VALUE = "value";

		/// <summary>
		/// Value of this case.
		/// </summary>
		protected string m_value;

		/// <summary>
		/// <see cref="MacroCommandSub.MacroCommandSub"/>
		/// </summary>
		public MacroCommandCallCase() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandCallCase(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}

		#region MacroCommandSub overrides
		/// <summary>
		/// <see cref="MacroCommandSub.Initialize"/>
		/// </summary>
		protected override void Initialize()
		{
			// When the "value" attribute is absent, m_value stays null, and that null is what
			// FindCase is later asked to match.
			base.Initialize();
			MacroCommandAttr valAttr = Attributes[_VALUE];
			if(valAttr != null)
			{
				m_value = valAttr.Value;
			}
		}
		#endregion
        
		#region MacroCommand overrides
		/// <summary>
		/// <see cref="MacroCommand"/>
		/// </summary>
		public override string CommandID
		{
			get{ return "callCase"; }
		}
		#endregion

		/// <summary>
		/// Gets the case value.
		/// </summary>
		public string Value
		{
			get{ return m_value; }
		}

		/// <summary>
		/// <see cref="Macros.MacroCommand.Execute(MacroCommand)"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// This command must sit directly inside a case whose own parent is a switch. Any other
			// nesting, including no parent, falls through to the usage error below.
			MacroCommandCase caseCmd = Parent as MacroCommandCase;
			if(caseCmd != null)
			{
				MacroCommandSwitch switchCmd = caseCmd.Parent as MacroCommandSwitch;
				if(switchCmd != null)
				{
					MacroCommandCase caseToCall = switchCmd.FindCase(Value);
					if(caseToCall != null)
					{
						// The target case runs with this command as caller. Then the calling case
						// is flagged to stop, so its commands after callCase do not run.
						caseToCall.Execute(this);
						caseCmd.StopSubExecution = true;
						return;
					}
					else
					{
						throw new Exception("Case command \"" + Value + "\" not found.");
					}
				}
			}
			throw new Exception("Incorrect callCase command usage.");
		}
	}
}

using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandSwitch.
	/// </summary>
	public class MacroCommandSwitch : MacroCommand
	{
		/// <summary>
		/// Name of variable that determines execution.
		/// </summary>
		protected const string _VAR = "var";

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		public MacroCommandSwitch() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandSwitch(MacroCommand parent, 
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
			get{ return "switch"; }
		}
		#endregion
        
		/// <summary>
		/// Gets the case with specified value.
		/// </summary>
		/// <param name="value"> Value of required case.</param>
		/// <returns> Case with specified value or null if it can't be found.</returns>
		public MacroCommandCase FindCase(string value)
		{
			if(Commands != null)
			{
				foreach(MacroCommand cmd in Commands)
				{
					MacroCommandCase caseCmd = cmd as MacroCommandCase;
					if(caseCmd != null)
					{
						// Plain string equality is used: ordinal, case-sensitive, and null equals
						// null. With duplicate case values, the first case in Commands wins and
						// the rest are unreachable.
						if(caseCmd.Value == value)
						{
							return caseCmd;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets default case command.
		/// </summary>
		/// <returns> Default case command or null.</returns>
		public MacroCommandDefault FindDefault()
		{
			if(Commands != null)
			{
				foreach(MacroCommand cmd in Commands)
				{
					// Only the first default is returned, and any further defaults never run.
					if(cmd is MacroCommandDefault)
					{
						return cmd as MacroCommandDefault;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// <see cref="MacroCommand.Execute(MacroCommand)"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			MacroCommandAttr varAttr = Attributes[_VAR];
			if(varAttr != null)
			{
				string localVar = varAttr.Value;
				// The variable is looked up only in the direct parent's Variables. If the parent
				// is not a sub, nothing runs and no exception is raised.
				MacroCommandSub subParent = Parent as MacroCommandSub;
				if(subParent != null)
				{
					MacroCommandVariable variable = subParent.FindVariable(localVar);
					if(variable != null)
					{
						// The variable's value is matched to a case by string equality. With no
						// match, the default runs if there is one. Otherwise the switch does
						// nothing.
						MacroCommandCase caseCommand = FindCase(variable.VarValue);
						if(caseCommand != null)
						{
							caseCommand.Execute(this);
						}
						else
						{
							MacroCommandDefault defaultCmd = FindDefault();
							if(defaultCmd != null)
							{
								defaultCmd.Execute(this);
							}
						}
					}
					else
					{
						// A missing variable is an error here, and an unmatched value is not.
						throw new Exception("Variable \"" + localVar + "\" not defined.");
					}
				}
			}
			else
			{
				throw new Exception("Syntax error: switch statement requires \"var\" attribute.");
			}
		}

		/// <summary>
		/// Creates the switch command.
		/// </summary>
		/// <param name="variable"> Name of the switch variable.</param>
		/// <returns> MacroCommandSwitch instance.</returns>
		public static MacroCommandSwitch Create(string variable)
		{
			// The switch attribute holds the variable's name, not its value. The value is read
			// from the parent sub at execution.
			return new MacroCommandSwitch() { Attributes = {  new MacroCommandAttr(MacroCommandSwitch._VAR, variable) } };
		}
	}
}

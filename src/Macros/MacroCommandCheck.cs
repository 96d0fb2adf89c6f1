using System;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandCheck.
	/// </summary>
	public class MacroCommandCheck : MacroCommand
	{
		/// <summary>
		/// Condition section name.
		/// </summary>
		protected const string _conditionSec = "condition";

		/// <summary>
		/// True section name.
		/// </summary>
		protected const string _trueSec = "true";

		/// <summary>
		/// False section name.
		/// </summary>
		protected const string _falseSec = "false";

		/// <summary>
		/// Condition section.
		/// </summary>
		protected MacroCommandBoolExpression m_condition;

		/// <summary>
		/// True section.
		/// </summary>
		protected MacroCommandSub m_trueSection;

		/// <summary>
		/// False section.
		/// </summary>
		protected MacroCommandSub m_falseSection;

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		public MacroCommandCheck() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandCheck(MacroCommand parent, 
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
			get{ return "check"; }
		}
        
		/// <summary>
		/// <see cref="MacroCommand.Execute(MacroCommand)"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// Sections are looked up again on every run, so edits made through the Add methods
			// take effect on the next execution.
			m_condition = FindCommand(_conditionSec) as MacroCommandBoolExpression;
			if(m_condition == null)
			{
				throw new Exception("Condition command is not defined!");
			}
			// Either branch may be missing, but not both. A missing branch is skipped without
			// error when the condition selects it.
			m_trueSection = FindCommand(_trueSec) as MacroCommandSub;
			m_falseSection = FindCommand(_falseSec) as MacroCommandSub;
			if(m_trueSection == null && m_falseSection == null)
			{
				throw new Exception("Both true and false commands are not defined!");
			}
			// The condition section checks that its parent is a check and copies its single
			// child's result into ReturnValue, which is read next.
			m_condition.Execute(this);
			if(m_condition.ReturnValue)
			{
				if(m_trueSection != null)
				{
					m_trueSection.Execute(this);
				}
			}
			else
			{
				if(m_falseSection != null)
				{
					m_falseSection.Execute(this);
				}
			}
		}
		#endregion

		/// <summary>
		/// Adds the condition section to this check.
		/// </summary>
		/// <param name="conditionSection"> Condition section command. Can be bool expression or any type of evaluable sub commands!</param>
		public void AddConditionSection(MacroCommand conditionSection)
		{
			// Any existing condition section is removed first, so the check keeps at most one. The
			// new one is appended at the end of Commands.
			MacroCommand cmd = FindCommand(_conditionSec);
			if(cmd != null)
			{
				Commands.Remove(cmd);
			}
			CreateConditionSection(conditionSection);
		}

		/// <summary>
		/// Creates the condition section and adds it to this check command.
		/// </summary>
		/// <param name="conditionSection"> Condition section command.Can be bool expression or any type of evaluable sub commands!</param>
		protected void CreateConditionSection(MacroCommand conditionSection)
		{
			// The given command is wrapped in a condition section. That section throws at
			// execution unless it holds exactly one MacroCommandBoolExpression.
			MacroCommandConditionSection condSec = new MacroCommandConditionSection();
			condSec.Commands.Add(conditionSection);
			Commands.Add(condSec);
		}

		/// <summary>
		/// Adds the true section to this check command.
		/// </summary>
		/// <param name="trueSection"> Commands that will be added to this check command true section.</param>
		public void AddTrueSection(params MacroCommand[] trueSection)
		{
			// This replaces the previous true section. Calling it with no arguments leaves an
			// empty section, which still passes the "both undefined" check and runs nothing.
			MacroCommand cmd = FindCommand(_trueSec);
			if(cmd != null)
			{
				Commands.Remove(cmd);
			}
			CreateTrueSection(trueSection);
		}

		/// <summary>
		/// Creates the true section and adds it to this check command.
		/// </summary>
		/// <param name="trueSection"> Commands that will be added to this check command true section.</param>
		protected void CreateTrueSection(MacroCommand[] trueSection)
		{
			MacroCommandTrueSection trueSec = new MacroCommandTrueSection();
			trueSec.Commands.AddRange(trueSection);
			Commands.Add(trueSec);
		}

		/// <summary>
		/// Adds the false section to this check command.
		/// </summary>
		/// <param name="falseSection"> Commands that will be added to this check command false section.</param>
		public void AddFalseSection(params MacroCommand[] falseSection)
		{
			// This replaces the previous false section. With no arguments, the section is empty
			// and does nothing when selected.
			MacroCommand cmd = FindCommand(_falseSec);
			if(cmd != null)
			{
				Commands.Remove(cmd);
			}
			CreateFalseSection(falseSection);
		}

		/// <summary>
		/// Creates the false section and adds it to this check command.
		/// </summary>
		/// <param name="falseSection"> Commands that will be added to this check command false section.</param>
		protected void CreateFalseSection(MacroCommand[] falseSection)
		{
			MacroCommandFalseSection falseSec = new MacroCommandFalseSection();
			falseSec.Commands.AddRange(falseSection);
			Commands.Add(falseSec);
		}

		/// <summary>
		/// Adds the sections to this check command.
		/// </summary>
		/// <param name="conditionSection"> Condition section.</param>
		/// <param name="trueSection"> Commands that will be added to this check command true section.</param>
		/// <param name="falseSection"> Commands that will be added to this check command false section.</param>
		/// <param name="removePrevious"> True if commands that can be exchanged by sections should be removed. False if directly added.</param>
		protected void AddSections(MacroCommand conditionSection, 
			MacroCommand[] trueSection, 
			MacroCommand[] falseSection,
			bool removePrevious)
		{
			// When removePrevious is false, existing sections are left in place, so a second
			// section with the same id can be added beside them.
			if(removePrevious)
			{
				MacroCommand cmd = FindCommand(_conditionSec);
				if(cmd != null)
				{
					Commands.Remove(cmd);
				}
				cmd = FindCommand(_trueSec);
				if(cmd != null)
				{
					Commands.Remove(cmd);
				}
				cmd = FindCommand(_falseSec);
				if(cmd != null)
				{
					Commands.Remove(cmd);
				}
			}
			// Without a condition nothing is added, and true or false sections passed in are
			// ignored as well.
			if(conditionSection != null)
			{
				CreateConditionSection(conditionSection);
				if(trueSection != null)
				{
					CreateTrueSection(trueSection);
				}
				if(falseSection != null)
				{
					CreateFalseSection(falseSection);
				}
			}
		}

		/// <summary>
		/// Create the macro command check with sections.
		/// </summary>
		/// <param name="conditionSection"> Condition section for this check command.</param>
		/// <param name="trueSection"> Commands that will be added to this check command true section or null.</param>
		/// <param name="falseSection"> Commands that will be added to this check command false section or null.</param>
		/// <returns> Macro command check with sections.</returns>
		public static MacroCommandCheck CreateMacroCommandCheck(MacroCommand conditionSection, 
			MacroCommand[] trueSection, 
			MacroCommand[] falseSection)
		{
			// A null condition yields a check with no sections, and its Execute then throws
			// "Condition command is not defined!".
			MacroCommandCheck check = new MacroCommandCheck();
			check.AddSections(conditionSection, trueSection, falseSection, false);
			return check;
		}
	}
}

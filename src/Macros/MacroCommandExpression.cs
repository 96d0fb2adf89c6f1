/*
 * Base for commands that leave a string result in m_return.
 */
namespace ELDENIA.ADK.UI.Macros
{
	public abstract class MacroCommandExpression : MacroCommand, IEvaluable
	{
		protected string m_return = null;

		public MacroCommandExpression() {}

		public MacroCommandExpression(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands) {}

		public string ReturnValue
		{
			get { return m_return; }
			set { m_return = value; }
		}

		public string EvaluateCommand(MacroCommand cmd)
		{
			// A command that is not IEvaluable is not executed and yields null; otherwise it runs
			// with this command as caller, and its result is read afterwards.
			var evaluable = cmd as IEvaluable;
			if (evaluable != null)
			{
				cmd.Execute(this);
				return evaluable.ReturnValue;
			}
			return null;
		}
	}
}

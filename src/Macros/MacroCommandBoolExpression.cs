namespace ELDENIA.ADK.UI.Macros
{
	public abstract class MacroCommandBoolExpression : MacroCommandExpression
	{
		public MacroCommandBoolExpression() {}

		public MacroCommandBoolExpression(MacroCommand parent,
			MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands) {}

		/// <summary>
		/// Keeps the result as "True" or "False" text in m_return; reading it before any value is
		/// set throws, because bool.Parse rejects null.
		/// </summary>
		new public bool ReturnValue
		{
			get { return bool.Parse(m_return); }
			set { m_return = value.ToString(); }
		}

		public bool EvaluateBoolCommand(MacroCommandBoolExpression cmd)
		{
			return bool.Parse(this.EvaluateCommand(cmd));
		}
	}
}

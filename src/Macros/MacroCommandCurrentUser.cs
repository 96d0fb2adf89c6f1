/*
 * Boolean expression, registered as "currentUser", that is true when the logged-on user name
 * equals its "value" attribute, compared case-sensitively.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using System;
	using ELDENIA.ADK.UI.Registration;

	[MacroCommandAttribute("currentUser")]
	public class MacroCommandCurrentUser : MacroCommandBoolExpression
	{
		protected const string _VALUE  = "value";

		public MacroCommandCurrentUser() {}

		public MacroCommandCurrentUser(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands) {}

		public override string CommandID
		{
			get { return "currentUser"; }
		}

		public override void Execute(MacroCommand caller)
		{
			this.ReturnValue = Environment.UserName == (this.Attributes[_VALUE].Value);
		}

		public static MacroCommandCurrentUser Create()
		{
			// The initializer adds the current user name, so the created command evaluates true
			// for that same user.
			return new MacroCommandCurrentUser
			{
				Attributes = { new MacroCommandAttr(_VALUE, Environment.UserName) }
			};
		}
	}
}

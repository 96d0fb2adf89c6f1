/*
 * Command, registered as "message", that reports the text of its "text" attribute through
 * CReports.UniReport when executed.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using ELDENIA.ADK.UI.Registration;

	[MacroCommandAttribute("message")]
	public class MacroCommandMessage : MacroCommand
	{
		protected const string _TEXT = "text";

		public MacroCommandMessage() {}

		public MacroCommandMessage(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands) {}

		public override string CommandID
		{
			get { return "message"; }
		}

		public override void Execute(MacroCommand caller)
		{
			MacroCommandAttr textAttr = this.Attributes[_TEXT];
			// Without a text attribute, Execute does nothing.
			if (textAttr != null)
			{
				CReports.UniReport(textAttr.Value);
			}
		}

		public static MacroCommandMessage Create(string text)
		{
			// The null subcommand array becomes an empty collection, so the command serialises as
			// a single self-closing element.
			return new MacroCommandMessage(null, new [] {new MacroCommandAttr(
				MacroCommandMessage._TEXT, text)}, null);
		}
	}
}

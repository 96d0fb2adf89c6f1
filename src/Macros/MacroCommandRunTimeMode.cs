/*
 * Boolean command, registered as "rtmode", that tries to switch to the mode named by its "value"
 * attribute.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using ELDENIA.ADK.UI.Registration;
	using ELDENIA.ADK.UI.Services;

	[MacroCommandAttribute("rtmode")]
	public class MacroCommandRunTimeMode : MacroCommandBoolExpression
	{
		protected const string _VALUE = "value";

		public MacroCommandRunTimeMode() {}

		public MacroCommandRunTimeMode(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands) {}

		public override string CommandID
		{
			get { return "rtmode"; }
		}

		public override void Execute(MacroCommand caller)
		{
			// The current mode id is compared only when SetPackageMode returns false, so asking
			// for the mode that is already active still gives true.
			this.ReturnValue = ModeServiceProvider.Instance.SetPackageMode(this.Attributes[_VALUE].Value)
				|| ModeServiceProvider.Instance.CurrentMode.Id == this.Attributes[_VALUE].Value;
		}

		public static MacroCommandRunTimeMode Create(Mode mode)
		{
			// Stores the mode's Id, the same value that Execute compares against.
			return new MacroCommandRunTimeMode
			{
				Attributes = { new MacroCommandAttr(_VALUE, mode.Id) }
			};
		}
	}
}

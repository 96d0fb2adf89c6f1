/*
 * Boolean command, registered as "loadCurrentUserWorkspace", that asks the workspace service to
 * load the per-user workspace.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using ELDENIA.ADK.UI.Registration;
	using ELDENIA.ADK.UI.Services;

	[MacroCommandAttribute("loadCurrentUserWorkspace")]
	public class MacroCommandLoadCurrentUserWorkspace : MacroCommandBoolExpression
	{
		public MacroCommandLoadCurrentUserWorkspace() {}

		public MacroCommandLoadCurrentUserWorkspace(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, MacroCommand[] subCommands)
			: base(parent, inputAttrs, subCommands) {}

		public override string CommandID
		{
			get { return "loadCurrentUserWorkspace"; }
		}

		public override void Execute(MacroCommand caller)
		{
			WorkspaceServiceProvider.Instance.LoadWorkspacePerUser();
			// True is set only after the load returns, so an exception leaves the previous result
			// in place.
			this.ReturnValue = true;
		}

		public static MacroCommandLoadCurrentUserWorkspace Create()
		{
			// Takes no attributes, so it serialises as <loadCurrentUserWorkspace/>.
			return new MacroCommandLoadCurrentUserWorkspace();
		}
	}
}

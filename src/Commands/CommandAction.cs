
namespace ELDENIA.ADK.UI.Commands
{
	/// <summary>
	/// A command that does something once the services have started.
	/// </summary>
	public abstract class CommandAction : Command
	{
		protected CommandAction(string[] args)
			: base(args)
		{
		}

		/// <summary>
		/// The menu item that runs the action from the program, or null.
		/// </summary>
		public virtual MenuCommandDef GetMenuCommand()
		{
			// By default an action has no menu item.
			return null;
		}

		public virtual bool ServicesRequired
		{
			// ExecuteServiceCommands runs an action only when this is true; actions returning
			// false are skipped there.
			get { return true; }
		}

		public abstract void Execute();
	}
}

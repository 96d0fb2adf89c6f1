
namespace ELDENIA.ADK.UI.Commands
{
	/// <summary>
	/// A command that only sets an option; the parts of the program read it.
	/// </summary>
	public abstract class CommandOption : Command
	{
		/// <summary>
		/// Passes the arguments on to the base command unchanged.
		/// </summary>
		protected CommandOption(string[] args)
			: base(args)
		{
		}
	}
}

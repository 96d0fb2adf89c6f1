
namespace ELDENIA.ADK.UI.Commands
{
	/// <summary>
	/// A command-line command: empty when the command line does not name it.
	/// </summary>
	public abstract class Command
	{
		private readonly bool m_IsEmpty;
		private readonly CommandParameterCollection m_Params = new CommandParameterCollection();

		/// <param name="args">The arguments that follow the switch; null when the switch is not given.</param>
		protected Command(string[] args)
		{
			// Only null makes the command empty: a switch given without arguments still counts as
			// given.
			m_IsEmpty = args == null;
		}

		public bool IsEmpty
		{
			get { return m_IsEmpty; }
		}

		public CommandParameterCollection Params
		{
			get { return m_Params; }
		}

		public abstract string CommandName { get; }

		public abstract string CommandDescription { get; }
	}
}

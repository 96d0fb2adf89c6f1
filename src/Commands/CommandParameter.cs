using System.Collections.Generic;

namespace ELDENIA.ADK.UI.Commands
{
	/// <summary>
	/// The argument at an index of the arguments that follow a switch.
	/// </summary>
	public class CommandParameter
	{
		private readonly string m_Value;

		/// <summary>
		/// A null argument array or an index past its end leaves the value null, so IsSpecified is
		/// false.
		/// </summary>
		public CommandParameter(int index, string[] args)
		{
			if (args != null && index < args.Length)
				m_Value = args[index];
		}

		public string ParameterValue
		{
			get { return m_Value; }
		}

		public bool IsSpecified
		{
			get { return m_Value != null; }
		}
	}

	/// <summary>
	/// Keeps parameters in the order they were added; duplicates are kept.
	/// </summary>
	public class CommandParameterCollection
	{
		private readonly List<CommandParameter> m_List = new List<CommandParameter>();

		public int Count
		{
			get { return m_List.Count; }
		}

		public CommandParameter this[int index]
		{
			get { return m_List[index]; }
		}

		public void Add(CommandParameter parameter)
		{
			m_List.Add(parameter);
		}
	}
}

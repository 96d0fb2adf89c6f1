/*
 * Typed list of child commands; MacroCommand listens to its Added event to give newly added
 * commands their parent.
 */
namespace ELDENIA.ADK.UI.Macros
{
	using System.Collections;

	public class MacroCommandCollection : MyCollectionBase
	{
		public MacroCommandCollection() {}

		public MacroCommandCollection(ICollection items) : base(items) {}

		public MacroCommand this[int index]
		{
			get { return m_list[index] as MacroCommand; }
		}

		public int Add(MacroCommand command)
		{
			int index = -1;

			// A null command is ignored, raises no events and returns -1.
			if (command != null)
			{
				OnAdding(command);
				index = m_list.Add(command);
				OnAdded(index, command);
			}

			return index;
		}

		public void AddRange(MacroCommand[] commands)
		{
			foreach (MacroCommand cmd in commands)
			{
				Add(cmd);
			}
		}

		public void Remove(MacroCommand command)
		{
			// A command that is not in the list still raises both events, with index -1.
			int index = m_list.IndexOf(command);
			OnRemoving(index, command);
			m_list.Remove(command);
			OnRemoved(index, command);
		}

		public int  IndexOf(MacroCommand command)
		{
			return m_list.IndexOf(command);
		}

		public bool Contains(MacroCommand command)
		{
			return m_list.Contains(command);
		}

		/// <summary>
		/// Overrides the base to return a MacroCommand[] instead of object[].
		/// </summary>
		public override System.Array ToArray()
		{
			return m_list.ToArray(typeof(MacroCommand));
		}
	}
}

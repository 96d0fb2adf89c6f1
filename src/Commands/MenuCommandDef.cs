using System;

namespace ELDENIA.ADK.UI.Commands
{
	/// <summary>
	/// A menu item through which a command action runs from the program.
	/// </summary>
	public class MenuCommandDef
	{
		/// <summary>
		/// Click runs when the menu item is chosen; no argument is checked for null.
		/// </summary>
		public MenuCommandDef(string label, int order, EventHandler click)
		{
			Label = label;
			Order = order;
			Click = click;
		}

		public string Label { get; private set; }

		public int Order { get; private set; }

		public EventHandler Click { get; private set; }
	}
}

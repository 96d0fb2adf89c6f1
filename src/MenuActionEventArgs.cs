using System;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Handles the Action fired from a Menu/Toolbar item that uses
	/// us our custom MenuAction defined in the AppMenu component.
	/// </summary>
	public class MenuActionEventArgs : System.EventArgs
	{
		private string _actionParams;

		/// <summary>
		/// The parameterless form passes an empty string, so ActionParameters is not null when
		/// built this way.
		/// </summary>
		public MenuActionEventArgs() : this("")
		{
		}
		
		public MenuActionEventArgs(string ActionParameters)
		{
			// Stored as given, so a null argument stays null.
			_actionParams = ActionParameters;
		}

		public string ActionParameters
		{
			get{return _actionParams;}
		}
	}
}

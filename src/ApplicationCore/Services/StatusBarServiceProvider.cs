using System;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Services
{
	public class StatusBarServiceProvider
	{
		public static StatusBarServiceProvider Instance { get { throw new NotImplementedException("area E"); } }
		public StatusBarPanel StatusPanel { get { throw new NotImplementedException("area E"); } }
		public Control Statusbar { get { throw new NotImplementedException("area E"); } }
		public bool IsStatusBarVisible { get { throw new NotImplementedException("area E"); } }
		public event EventHandler StatusBarVisibleChanged;
		public void ResetStatus() { throw new NotImplementedException("area E"); }
		public void BeginBusyStatus() { throw new NotImplementedException("area E"); }
		public void EndBusyStatus() { throw new NotImplementedException("area E"); }
	}
}

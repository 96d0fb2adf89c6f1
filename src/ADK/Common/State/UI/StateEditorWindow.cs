using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
	public class StateEditorWindow : Form
	{
		protected StateBase m_StateValue;
		public StateEditorWindow() { }
		public StateEditorWindow(CStateServiceProvider stateService, StateBase state) { }
		protected virtual StateBase StateValue { get; set; }
		protected void UpdateCaption() { throw new NotImplementedException("area C"); }
	}
}

using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
	public class StateBooleanEditor : States.StateEditorWindow
	{
		public StateBooleanEditor(CStateServiceProvider stateService, StateBase state) { }
	}
}

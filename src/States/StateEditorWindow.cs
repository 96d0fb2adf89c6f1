using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
	/// <summary>
	/// Base of the state editors: edits one state; setting the edited value publishes it.
	/// </summary>
	public class StateEditorWindow : Form
	{
		protected StateBase m_StateValue;
		private CStateServiceProvider m_StateService;

		/// <summary>
		/// Leaves the state service unset, so StateValue must not be set on an editor built with
		/// this constructor.
		/// </summary>
		public StateEditorWindow() { }

		public StateEditorWindow(CStateServiceProvider stateService, StateBase state)
		{
			m_StateService = stateService;
			m_StateValue = state;
		}

		/// <summary>
		/// The edited state; a new value is set in the state service.
		/// </summary>
		protected virtual StateBase StateValue
		{
			get { return m_StateValue; }
			set
			{
				// The field is stored before SetState and UpdateCaption, so both see the new
				// value.
				m_StateValue = value;
				m_StateService.SetState(value);
				UpdateCaption();
			}
		}

		/// <summary>
		/// Shows the edited state and its value in the caption.
		/// </summary>
		protected void UpdateCaption()
		{
			// Needs a non-null edited state.
			Text = m_StateValue.ID + ": " + m_StateValue;
		}
	}
}

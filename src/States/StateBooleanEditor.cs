using System.Drawing;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
	/// <summary>
	/// Edits a boolean state: OK sets a new state of the same class with the checked value.
	/// </summary>
	public class StateBooleanEditor : States.StateEditorWindow
	{
		private readonly CheckBox m_Check = new CheckBox();

		public StateBooleanEditor(CStateServiceProvider stateService, StateBase state) : base(stateService, state)
		{
			StateBoolean value = state as StateBoolean;
			Button ok = new Button();
			ok.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
			// The OK button closes the window when it is shown as a modal dialog.
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(200, 8);
			ok.Click += new System.EventHandler(m_OK_Click);
			m_Check.Location = new Point(8, 8);
			m_Check.Size = new Size(184, 24);
			m_Check.UseMnemonic = false;
			// A state that is not boolean disables the box, and OK then changes nothing.
			m_Check.Enabled = value != null;
			m_Check.Checked = value != null && value.Value;
			Controls.AddRange(new Control[] { m_Check, ok });
			AcceptButton = ok;
			ClientSize = new Size(280, 40);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			if (value != null)
			{
				m_Check.Text = value.ID;
				UpdateCaption();
			}
		}

		private void m_OK_Click(object sender, System.EventArgs e)
		{
			// Replaces the state only when the checked value differs. The new state is built from
			// the same runtime type, so that type needs a constructor taking a single bool.
			if (m_Check.Enabled && m_Check.Checked != ((StateBoolean)StateValue).Value)
				StateValue = (StateBase)ReflectionHelper.CreateInstance(StateValue.GetType(), new object[] { m_Check.Checked });
		}
	}
}

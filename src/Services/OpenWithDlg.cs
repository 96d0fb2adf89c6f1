using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Picks one of the editors registered for the object's data class, and whether it opens read-only.
	/// </summary>
	public class OpenWithDlg : Form
	{
		private readonly ListBox m_Editors = new ListBox();
		private readonly CheckBox m_ReadOnly = new CheckBox();

		public OpenWithDlg(EditorWindowsServiceProvider service, BCObjectBase dataObject, bool readOnly)
		{
			// The list shows each editor wrapper's ID.
			m_Editors.DisplayMember = "ID";
			m_Editors.Items.AddRange(service.EditorWrappers.GetEditorsByDataClass(dataObject.Data.GetType().FullName));
			m_Editors.Dock = DockStyle.Fill;
			m_ReadOnly.Text = "Open &read-only";
			m_ReadOnly.Dock = DockStyle.Bottom;
			m_ReadOnly.Checked = readOnly;
			// Read-only requested by the caller stays checked and locked. Otherwise the user may
			// choose.
			m_ReadOnly.Enabled = !readOnly;
			Panel content = new Panel();
			content.Controls.Add(m_Editors);
			content.Controls.Add(m_ReadOnly);
			SaveDialog.InitializeDialog(this, "Open \"" + dataObject.Name + "\" with:", content, DialogResult.OK, DialogResult.Cancel);
			// Without an editor for the data class, OK is disabled. This relies on
			// InitializeDialog having set AcceptButton.
			if (m_Editors.Items.Count > 0)
				m_Editors.SelectedIndex = 0;
			else
				((Control)AcceptButton).Enabled = false;
		}

		public DialogResult ShowDlg()
		{
			return ShowDialog(CServiceManager.Instance.Parent);
		}

		public EditorWrapper SelectedEditorWrapper
		{
			get { return (EditorWrapper)m_Editors.SelectedItem; }
		}

		public EditMode PrefferedEditMode
		{
			get { return m_ReadOnly.Checked ? EditMode.ReadOnly : EditMode.ReadWrite; }
		}
	}
}

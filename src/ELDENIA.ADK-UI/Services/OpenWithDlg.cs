using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI.Services
{
	public class OpenWithDlg : Form
	{
		public OpenWithDlg(EditorWindowsServiceProvider service, BCObjectBase dataObject, bool readOnly) { }
		public DialogResult ShowDlg() { throw new NotImplementedException("area G"); }
		public EditorWrapper SelectedEditorWrapper { get { throw new NotImplementedException("area G"); } }
		public EditMode PrefferedEditMode { get { throw new NotImplementedException("area G"); } }
	}
}

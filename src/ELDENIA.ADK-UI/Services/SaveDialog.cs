using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Editors;

namespace ELDENIA.ADK.UI.Services
{
	public class SaveDialog : Form
	{
		public SaveDialog() { }
		public PromptResult ShowSaveDialog(bool showDocumentItem) { throw new NotImplementedException("area G"); }
		public EditorWindow[] SaveEditors { get { throw new NotImplementedException("area G"); } }
	}
}

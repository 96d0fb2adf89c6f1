using System;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
	public class NewDialog : Form
	{
		public TextBox ebName;
		public Button btnOK;
		public Label lblLocation;
		public CheckBox chkDocDir;
		public DocumentItem Document { get { throw new NotImplementedException("area H"); } }
		public bool ShowTypesDescriptions { get; set; }
	}
}

using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Dialogs
{
	public abstract class FileDialogEx : Dialogs.CommonDialogEx
	{
		protected FileDialog m_dialog;
		protected FileDialogEx(string dialogID) : base(dialogID) { }
		protected abstract FileDialog GetDialogInstance();
		protected virtual bool BeforeShowDialog() { throw new NotImplementedException("area H"); }
		protected virtual void OnFileOk(CancelEventArgs e) { throw new NotImplementedException("area H"); }
		public string Title { get; set; }
		public string FileName { get; set; }
		public string Filter { get; set; }
		public string InitialDirectory { get; set; }
		public FileFilter FileFilter { get; set; }
		public override string Result { get { throw new NotImplementedException("area H"); } }
		public override DialogResult ShowDialog() { throw new NotImplementedException("area H"); }
	}
}

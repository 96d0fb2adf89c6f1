using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Diagnostics;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Constants;
using ELDENIA.ADK.UI.Dialogs;
using ELDENIA.ADK.UI.VirtualDataClasses;
using ELDENIA.DataStore.Engine;
using ComCtrlsNet;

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

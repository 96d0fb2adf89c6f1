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

namespace ELDENIA.ADK.UI.BusinessClasses
{
	public abstract class BCObjectBase : BusinessClasses.BCBase
	{
		protected BCObjectBase(DataMemberInfo dataInfo) : base(dataInfo) { }
		public virtual IMember Data { get { throw new NotImplementedException("area H"); } }
		public virtual string Name { get { throw new NotImplementedException("area H"); } }
		public bool IsStatusValid { get { throw new NotImplementedException("area H"); } }
		public string HelpTopic { get { throw new NotImplementedException("area H"); } }
		public virtual EditMode GetEditMode(EditMode documentEditMode) { throw new NotImplementedException("area H"); }
		public virtual bool Delete() { throw new NotImplementedException("area H"); }
		public virtual bool Rename(string newName) { throw new NotImplementedException("area H"); }
	}
}

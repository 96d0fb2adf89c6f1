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
	public abstract class BCBase
	{
		protected BCBase(DataObjectInfo dataInfo) { }
		public string ID { get { throw new NotImplementedException("area H"); } }
		public string Label { get { throw new NotImplementedException("area H"); } }
		public string Type { get { throw new NotImplementedException("area H"); } }
		public object UnderlyingData { get { throw new NotImplementedException("area H"); } }
		public virtual BusinessClassStatus Status { get; set; }
		public virtual IPropertyEditor PropertyEditor { get { throw new NotImplementedException("area H"); } }
		protected virtual string InitBCBaseID() { throw new NotImplementedException("area H"); }
	}
}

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

namespace ELDENIA.ADK.UI
{
	public abstract class IntegrationManagementBase : DocumentManagementBase
	{
		public event ManagementUpdateEventHandler Update;
		public string GetDocumentProperty(BCRootBase integrationRoot, string objectId, PropertyName property) { throw new NotImplementedException("area H"); }
		public BCDocumentBase[] GetNativeDocuments(BCRootBase integrationRoot, string packageId) { throw new NotImplementedException("area H"); }
		public void InsertNativeDocument(string packageId, string fileName, string category) { throw new NotImplementedException("area H"); }
		public void BeginUpdate(BCRootBase writableRoot, string documentPath) { throw new NotImplementedException("area H"); }
		public void CancelUpdate() { throw new NotImplementedException("area H"); }
		public void EndUpdate() { throw new NotImplementedException("area H"); }
	}
}

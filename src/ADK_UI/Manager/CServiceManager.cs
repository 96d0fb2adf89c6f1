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
	public class CServiceManager
	{
		public static CServiceManager Instance { get { throw new NotImplementedException("area A"); } }
		public static bool IsInitialized { get { throw new NotImplementedException("area A"); } }
		public static string DefaultPackage { get { throw new NotImplementedException("area A"); } }
		public ApplicationResourceReader ApplicationResourceReader { get { throw new NotImplementedException("area A"); } }
		public Assembly ApplicationResourceAssembly { get { throw new NotImplementedException("area A"); } }
		public ServiceCollection Services { get { throw new NotImplementedException("area A"); } }
		public ServiceWrapperDictionary ServiceWrappers { get { throw new NotImplementedException("area A"); } }
		public Form Parent { get { throw new NotImplementedException("area A"); } }
		public event ManagerStateEventHandler ManagerStateUpdate;
		public void LoadPackageServices(string packageId) { throw new NotImplementedException("area A"); }
		public void InitializePackageServices(string packageId) { throw new NotImplementedException("area A"); }
		public void UnloadPackageServices(string packageId) { throw new NotImplementedException("area A"); }
		public void ShowOverviewDialog() { throw new NotImplementedException("area A"); }

		public class ManagerInfo
		{
			public Form ParentForm { get; set; }
		}
	}
}

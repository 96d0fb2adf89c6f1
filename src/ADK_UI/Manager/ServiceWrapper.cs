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
	public interface IServiceWrapper
	{
		bool IsStarted { get; }
		object Service { get; }
	}

	public class ServiceEventArgs : EventArgs
	{
		public ServiceWrapper ServiceWrapper { get { throw new NotImplementedException("area A"); } }
	}

	public delegate void ServiceEventHandler(object sender, ServiceEventArgs args);

	public class ServiceWrapper : IServiceWrapper
	{
		public bool IsStarted { get { throw new NotImplementedException("area A"); } }
		public object Service { get { throw new NotImplementedException("area A"); } }
		public Type ServiceType { get { throw new NotImplementedException("area A"); } }
		public ServiceStartup Startup { get { throw new NotImplementedException("area A"); } }
		public void PreloadService() { throw new NotImplementedException("area A"); }
		public void StartService() { throw new NotImplementedException("area A"); }
		public event ServiceEventHandler ServiceUpdate;
	}
}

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

namespace ELDENIA.ADK.UI.Services
{
	public class CStateServiceProvider
	{
		public static CStateServiceProvider Instance { get { throw new NotImplementedException("area C"); } }
		public event EventHandler BeforeStateListChange;
		public event EventHandler AfterStateListChange;
		public event EventHandler StateChangeQueueEmpty;
		public void SubscribeState(StateChangeHandler handler, string stateName, bool notifyNow = false) { throw new NotImplementedException("area C"); }
		public void SubscribeState(StateChangeHandler handler, Type stateType, bool notifyNow = false) { throw new NotImplementedException("area C"); }
		public void SubscribeState<T>(StateChangeHandler handler) where T : StateBase { throw new NotImplementedException("area C"); }
		public void UnsubscribeState(StateChangeHandler handler, string stateName) { throw new NotImplementedException("area C"); }
		public void UnsubscribeState(StateChangeHandler handler, Type stateType) { throw new NotImplementedException("area C"); }
		public void UnsubscribeState<T>(StateChangeHandler handler) where T : StateBase { throw new NotImplementedException("area C"); }
		public void SetState(StateBase state) { throw new NotImplementedException("area C"); }
		public StateBase GetState(Type stateType) { throw new NotImplementedException("area C"); }
		public StateBase GetState(string stateName) { throw new NotImplementedException("area C"); }
		public T GetState<T>() where T : StateBase { throw new NotImplementedException("area C"); }
		public string[] StateListToArray() { throw new NotImplementedException("area C"); }
		public void SuspendStateChange(string stateName) { throw new NotImplementedException("area C"); }
		public void ResumeStateChange(string stateName) { throw new NotImplementedException("area C"); }
		public void LoadPackageStates(string packageId) { throw new NotImplementedException("area C"); }
		public void UnloadPackageStates(string packageId) { throw new NotImplementedException("area C"); }
	}
}

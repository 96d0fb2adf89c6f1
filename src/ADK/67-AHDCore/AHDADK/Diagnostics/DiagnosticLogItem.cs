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

namespace ELDENIA.ADK.UI.Diagnostics
{
	public enum DiagAudience
	{
		Auto = 1,
		User = 2,
		Operator = 4,
		Engineer = 8,
		Developer = 16,
		Support = 32,
		Security = 64,
		System = 128,
		Trace = 256,
		Exception = 512,
	}

	public enum DiagSeverity
	{
		Debug = 1,
		Data = 2,
		TraceHigh = 4,
		Information = 8,
		Informational = 8,
		Minor = 16,
		Major = 32,
		Error = 64,
	}

	public class DiagnosticLogItem : Logging.LogItemBase
	{
		public DiagnosticLogItem(Exception exception) { }
		public DiagnosticLogItem(string message, DiagSeverity severity, DiagAudience audience) { }
		public DiagAudience Audience { get { throw new NotImplementedException("area D"); } }
		public DiagSeverity Severity { get { throw new NotImplementedException("area D"); } }
	}
}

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
	public static class CReports
	{
		public static void ReportError(Exception e) { throw new NotImplementedException("area A"); }
		public static void ReportError(object sender, Exception e) { throw new NotImplementedException("area A"); }
		public static void ReportError(object sender, string message, Exception e) { throw new NotImplementedException("area A"); }
		public static void ReportError(string message, Exception e, string category) { throw new NotImplementedException("area A"); }
		public static void ReportInfo(string message) { throw new NotImplementedException("area A"); }
		public static DialogResult ReportInfo(string message, MessageBoxButtons buttons) { throw new NotImplementedException("area A"); }
		public static DialogResult ReportInfo(string message, MessageBoxButtons buttons, MessageBoxIcon icon) { throw new NotImplementedException("area A"); }
		public static DialogResult ReportInfoEx(string message, InfoFormButtons buttons, ReportIcon icon) { throw new NotImplementedException("area A"); }
		public static void UniReport(string message) { throw new NotImplementedException("area A"); }
		public static void UniReport(string message, ReportIcon icon) { throw new NotImplementedException("area A"); }
		public static void UniReport(string message, string details) { throw new NotImplementedException("area A"); }
		public static void UniReport(string caption, string message, string details, ReportButtons buttons, ReportIcon icon) { throw new NotImplementedException("area A"); }
	}

	public enum InfoFormButtons
	{
		YesNo = 0,
		OK = 1,
		Ok = 1,
	}

	public enum ReportButtons
	{
		OK = 0,
	}

	public enum ReportIcon
	{
		Error = 0,
		Exclamation = 1,
		Information = 2,
		Question = 3,
		Stop = 4,
	}
}

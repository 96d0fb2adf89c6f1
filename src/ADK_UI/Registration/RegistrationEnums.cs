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

namespace ELDENIA.ADK.UI.Registration
{
	public enum DocumentExtensionCategory
	{
		Undefined = 0,
		Unknown = 0,
		Native = 1,
		Foreign = 2,
		Integration = 3,
	}

	public enum DriverType
	{
		Forms = 0,
	}

	public enum IconType
	{
		M16x16 = 0,
		M32x32 = 1,
	}

	public enum MenuItemMergeType
	{
		Add = 0,
		Merge = 1,
	}

	public enum ResourceFileType
	{
		LOOSE = 0,
		EMBEDDEDRESOURCE = 1,
	}

	public enum ServiceStartup
	{
		Default = 0,
		Automatic = 1,
		Auto = 1,
		AutoOnCreate = 2,
		Application = 3,
		BeforeMain = 4,
		Independent = 5,
		Initialize = 6,
		Load = 7,
		OnActivate = 8,
		OnApplicationInitialize = 9,
		OnCreateAppHost = 10,
	}
}

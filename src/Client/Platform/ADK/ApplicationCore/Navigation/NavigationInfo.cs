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

namespace ELDENIA.ADK.UI.Navigation
{
	public class NavigationAttribute
	{
		public string Value { get; set; }
	}

	public class NavigationAttributeCollection
	{
		public NavigationAttribute this[NavigationAttributeType type] { get { throw new NotImplementedException("area F"); } }
	}

	public class NavigationInfo
	{
		public NavigationInfo(string objectId, NavigationFailureRule failureRule) { }
		public NavigationPathSegment NavigationPath { get { throw new NotImplementedException("area F"); } }
		public bool IsRelativeNavigationPath { get { throw new NotImplementedException("area F"); } }
		public NavigationFailureRule NavigationFailureRule { get; set; }
		public string NavigationPathBookmark { get; set; }
		public void MoveToFirstSegment() { throw new NotImplementedException("area F"); }
		public bool MoveToNextSegment() { throw new NotImplementedException("area F"); }
	}

	public class NavigationPathSegment
	{
		public string NavigationServiceID { get { throw new NotImplementedException("area F"); } }
		public string ControlID { get { throw new NotImplementedException("area F"); } }
		public string DataObjectID { get { throw new NotImplementedException("area F"); } }
		public NavigationPathSegment NextSegment { get { throw new NotImplementedException("area F"); } }
		public NavigationPathSegment PreviousSegment { get { throw new NotImplementedException("area F"); } }
		public NavigationAttributeCollection NavigationAttributes { get { throw new NotImplementedException("area F"); } }
	}
}

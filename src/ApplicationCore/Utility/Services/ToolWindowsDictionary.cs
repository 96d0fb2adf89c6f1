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
	public class ToolWindowItem
	{
		public ToolWindow Tool { get { throw new NotImplementedException("area F"); } }
		public string Package { get { throw new NotImplementedException("area F"); } }
	}

	public class ToolWindowsDictionary : IEnumerable
	{
		public ToolWindowsDictionary() { }
		public event Change Added;
		public event Change Removed;
		public event Clear Cleared;
		public ToolWindow this[string id] { get { throw new NotImplementedException("area F"); } }
		public ToolWindow this[Type toolType] { get { throw new NotImplementedException("area F"); } }
		public int Count { get { throw new NotImplementedException("area F"); } }
		public bool Contains(string id) { throw new NotImplementedException("area F"); }
		public bool Contains(ToolWindow tool) { throw new NotImplementedException("area F"); }
		public ToolWindowItem GetItem(string id, bool throwIfMissing) { throw new NotImplementedException("area F"); }
		public void Add(ToolWindow tool, string packageId) { throw new NotImplementedException("area F"); }
		public void Remove(ToolWindow tool) { throw new NotImplementedException("area F"); }
		public void CopyTo(ToolWindowItem[] array, int index) { throw new NotImplementedException("area F"); }
		public IEnumerator GetEnumerator() { throw new NotImplementedException("area F"); }
	}
}

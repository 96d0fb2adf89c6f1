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
	public delegate void DTOContextChangedEventHandler(object sender, EventArgs e);

	public class DataItem
	{
		public DataItem(string packageId, string documentFileName, string objectId, DataItemType type, string data, string dataClassFullName, DragDropEffects sourceEffects) { }
		public DragDropEffects RequestedOperation { get; private set; }
	}

	public enum DataItemType
	{
		XMLite = 0,
	}

	public enum DragDropKeyStates
	{
		None = 0,
		ShiftKey = 4,
		CtrlKey = 8,
	}

	public interface IDataSourceControl
	{
		event DTOContextChangedEventHandler SourceContextChanged;
		DragDropEffects GetSourceEffects();
		DataObject CreateDataObject(DragDropEffects requestedOperation);
	}

	public interface IDataSourceItem
	{
		DragDropEffects GetSourceEffects();
		DataItem CreateDataItem();
	}

	public interface IDataSourcePropertyGridObject
	{
		DragDropEffects GetSourceEffects(PropertyDescriptor property);
		DataObject CreateDataObject(DragDropEffects requestedOperation, PropertyDescriptor property);
	}

	public interface IDataTargetControl
	{
		event DTOContextChangedEventHandler TargetContextChanged;
		DragDropEffects GetTargetEffects(IDataObject data);
		void TransferData(TransferDataDTArgs args);
	}

	public interface IDataTargetItem
	{
	}

	public interface IDataTargetPropertyGridObject
	{
		DragDropEffects GetTargetEffects(IDataObject data, PropertyDescriptor property);
		string GetDataString(TransferDataDTArgs args, PropertyDescriptor property);
	}

	public class TransferDataDTArgs : EventArgs
	{
		public TransferDataDTArgs(IDataObject data, DragDropEffects effect) { }
		public IDataObject Data { get { throw new NotImplementedException("area E"); } }
	}
}

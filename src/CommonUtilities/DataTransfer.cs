using System;
using System.ComponentModel;
using System.Windows.Forms;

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

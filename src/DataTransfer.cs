using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI
{
	public delegate void DTOContextChangedEventHandler(object sender, EventArgs e);

	/// <summary>
	/// One transferred object: where it comes from, its data and the operations it allows.
	/// </summary>
	[Serializable]
	public class DataItem
	{
		/// <summary>
		/// All values are fixed at construction.
		/// </summary>
		public DataItem(string packageId, string documentFileName, string objectId, DataItemType type, string data, string dataClassFullName, DragDropEffects sourceEffects)
		{
			PackageId = packageId;
			DocumentFileName = documentFileName;
			ObjectId = objectId;
			Type = type;
			Data = data;
			DataClassFullName = dataClassFullName;
			SourceEffects = sourceEffects;
		}

		public string PackageId { get; private set; }
		public string DocumentFileName { get; private set; }
		public string ObjectId { get; private set; }
		public DataItemType Type { get; private set; }
		public string Data { get; private set; }
		public string DataClassFullName { get; private set; }
		public DragDropEffects SourceEffects { get; private set; }

		/// <summary>
		/// Copy or Move, set by the clipboard helper on Copy and Cut.
		/// </summary>
		public DragDropEffects RequestedOperation { get; private set; }
	}

	public enum DataItemType
	{
		XMLite = 0,
	}

	/// <summary>
	/// The modifier bits of DragEventArgs.KeyState.
	/// </summary>
	[Flags]
	public enum DragDropKeyStates
	{
		/// <summary>
		/// KeyState also carries mouse button and Alt bits, so test these flags with a mask, not
		/// with equality.
		/// </summary>
		None = 0,
		ShiftKey = 4,
		CtrlKey = 8,
	}

	public interface IDataSourceControl
	{
		event DTOContextChangedEventHandler SourceContextChanged;
		DragDropEffects GetSourceEffects();
		/// <summary>
		/// The requested operation, Copy or Move, need not equal every effect the source allows.
		/// </summary>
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
		/// <summary>
		/// Returning None refuses the data, following the DragDropEffects convention.
		/// </summary>
		DragDropEffects GetTargetEffects(IDataObject data);
		/// <summary>
		/// Receives the data together with the effect chosen for the paste or drop.
		/// </summary>
		void TransferData(TransferDataDTArgs args);
	}

	/// <summary>
	/// A marker only; it declares no members.
	/// </summary>
	public interface IDataTargetItem
	{
	}

	public interface IDataTargetPropertyGridObject
	{
		DragDropEffects GetTargetEffects(IDataObject data, PropertyDescriptor property);
		/// <summary>
		/// Returns the text to set on the property for the transferred data.
		/// </summary>
		string GetDataString(TransferDataDTArgs args, PropertyDescriptor property);
	}

	/// <summary>
	/// The data to paste or drop, and the operation to do with it.
	/// </summary>
	public class TransferDataDTArgs : EventArgs
	{
		public TransferDataDTArgs(IDataObject data, DragDropEffects effect)
		{
			Data = data;
			Effect = effect;
		}

		public IDataObject Data { get; private set; }
		public DragDropEffects Effect { get; private set; }
	}
}

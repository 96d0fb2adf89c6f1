// Stand-in for the ELDENIA data store (the document object store behind IMember and IRootMember).
using System;
using System.Collections;
using ELDENIA.DataStore.Compression.Core;

namespace ELDENIA.DataStore.Compression.Core
{
	public class Container
	{
		public event ProgressHandler SaveProgress;
	}

	public class ProgressEventArgs : EventArgs
	{
		public double PercentComplete { get { throw new NotImplementedException("area H"); } }
	}

	public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}

namespace ELDENIA.DataStore.Engine
{
	public enum CommonHeaderPropertiesEnum
	{
	}

	public interface IECCollection : IEnumerable
	{
	}

	public interface IMember : IDisposable
	{
		void Remove();
		string ID { get; }
		object Owner { get; }
	}

	public interface IRootMember : ELDENIA.DataStore.Engine.IMember, IDisposable
	{
		object GetObjectByID(string id);
		void Load(string path, bool writeAccess);
		void InitNew();
		string DocumentMemo { get; set; }
		bool IsReadOnly { get; }
	}

	public interface IRootObject
	{
		RootSerializer RootSerializer { get; }
	}

	public enum IconDisplayFormat
	{
		w16h16 = 0,
	}

	public class RootSerializer
	{
		public Container Container { get { throw new NotImplementedException("area H"); } }
	}
}

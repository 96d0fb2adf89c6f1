/*
 * Wraps a data object so it can be looked up by a registry name: the object's full type name, or
 * for documents the upper-case file extension.
 */
using System;
using System.IO;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.ADK.UI
{
	public class DataObjectInfo
	{
		protected object m_data;

		public DataObjectInfo(object data)
		{
			m_data = data;
		}

		public object UnderlyingData
		{
			get { return m_data; }
		}

		public virtual string GetRegistryName()
		{
			return m_data.GetType().FullName;
		}
	}

	public class DataMemberInfo : DataObjectInfo
	{
		public DataMemberInfo(IMember data) : base(data)
		{
		}

		public IMember Data
		{
			get
			{
				return m_data as IMember;
			}
		}
	}

	public class DocumentMemberInfo : DataMemberInfo
	{
		protected FileInfo m_file;

		public DocumentMemberInfo(IMember data, FileInfo file) : base(data)
		{
			m_file = file; 
		}

		public FileInfo File
		{
			get
			{
				return m_file;
			}
		}

		public override string GetRegistryName()
		{
			// Example: "plan.xyz" has Extension ".xyz", so this returns "XYZ"; a file with no
			// extension yields an empty string.
			return m_file.Extension.TrimStart('.').ToUpper();
		}
	}
}

/*
 * Stands in as a named, childless data object for BCEmpty, with no related data object.
 */
using System;

namespace ELDENIA.ADK.UI.VirtualDataClasses
{
	/// <summary>
	/// Summary description for VirtualDSEmpty.
	/// </summary>
	public class VirtualDSEmpty : VirtualDataClass
	{
		private string _name = "";

		public VirtualDSEmpty(string name) : base(null)
		{
			_name = name;
		}

		protected override void InitVirtualDataClassID()
		{
			// A fresh GUID per instance keeps two empty entries with the same name from sharing an
			// ID.
			m_ID = Guid.NewGuid().ToString();
			m_IsValid = true;
		}

		public override string Name
		{
			get
			{
				return _name;
			}

		}
	}
}

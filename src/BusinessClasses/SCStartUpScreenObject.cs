using System;
using ELDENIA.ADK.UI.VirtualDataClasses;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	/// The business class of the Start Page.
	/// </summary>
	public class SCStartUpScreenObject : BusinessClasses.BCObjectBase
	{
		public SCStartUpScreenObject(DataMemberInfo dataInfo) : base(dataInfo) { }
		/// <summary>
		/// A direct cast, so it throws if the data is some other IMember type.
		/// </summary>
		public new VDCStartUpScreenObject Data { get { return (VDCStartUpScreenObject)base.Data; } }
	}
}

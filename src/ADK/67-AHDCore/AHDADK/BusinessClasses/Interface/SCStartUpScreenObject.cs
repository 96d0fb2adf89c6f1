using System;
using ELDENIA.ADK.UI.VirtualDataClasses;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	public class SCStartUpScreenObject : BusinessClasses.BCObjectBase
	{
		public SCStartUpScreenObject(DataMemberInfo dataInfo) : base(dataInfo) { }
		public new VDCStartUpScreenObject Data { get { throw new NotImplementedException("area G"); } }
	}
}

using System;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	public abstract class BCBase
	{
		protected BCBase(DataObjectInfo dataInfo) { }
		public string ID { get { throw new NotImplementedException("area H"); } }
		public string Label { get { throw new NotImplementedException("area H"); } }
		public string Type { get { throw new NotImplementedException("area H"); } }
		public object UnderlyingData { get { throw new NotImplementedException("area H"); } }
		public virtual BusinessClassStatus Status { get; set; }
		public virtual IPropertyEditor PropertyEditor { get { throw new NotImplementedException("area H"); } }
		protected virtual string InitBCBaseID() { throw new NotImplementedException("area H"); }
	}
}

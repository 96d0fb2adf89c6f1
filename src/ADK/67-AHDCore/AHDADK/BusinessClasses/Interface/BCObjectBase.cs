using System;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	public abstract class BCObjectBase : BusinessClasses.BCBase
	{
		protected BCObjectBase(DataMemberInfo dataInfo) : base(dataInfo) { }
		public virtual IMember Data { get { throw new NotImplementedException("area H"); } }
		public virtual string Name { get { throw new NotImplementedException("area H"); } }
		public bool IsStatusValid { get { throw new NotImplementedException("area H"); } }
		public string HelpTopic { get { throw new NotImplementedException("area H"); } }
		public virtual EditMode GetEditMode(EditMode documentEditMode) { throw new NotImplementedException("area H"); }
		public virtual bool Delete() { throw new NotImplementedException("area H"); }
		public virtual bool Rename(string newName) { throw new NotImplementedException("area H"); }
	}
}

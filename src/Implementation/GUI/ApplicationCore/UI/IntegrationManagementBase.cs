using System;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI
{
	public abstract class IntegrationManagementBase : DocumentManagementBase
	{
		public event ManagementUpdateEventHandler Update;
		public string GetDocumentProperty(BCRootBase integrationRoot, string objectId, PropertyName property) { throw new NotImplementedException("area H"); }
		public BCDocumentBase[] GetNativeDocuments(BCRootBase integrationRoot, string packageId) { throw new NotImplementedException("area H"); }
		public void InsertNativeDocument(string packageId, string fileName, string category) { throw new NotImplementedException("area H"); }
		public void BeginUpdate(BCRootBase writableRoot, string documentPath) { throw new NotImplementedException("area H"); }
		public void CancelUpdate() { throw new NotImplementedException("area H"); }
		public void EndUpdate() { throw new NotImplementedException("area H"); }
	}
}

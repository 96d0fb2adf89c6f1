using System;
using System.IO;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Base of the document management of an integration package: an integration document lists the native
	/// documents beside it. Changes are made on a writable copy of the integration root between BeginUpdate and
	/// EndUpdate (which saves it) or CancelUpdate; the Update event tells each step.
	/// </summary>
	public abstract class IntegrationManagementBase : DocumentManagementBase
	{
		/// <summary>
		/// Non-null only between BeginUpdate and the end or cancel of that update.
		/// </summary>
		private BCRootBase m_UpdateRoot;
		private string m_UpdatePath;

		public event ManagementUpdateEventHandler Update;

		protected abstract BCDocumentBase[] GetNativeDocumentsInternal(BCRootBase integrationRoot, string packageId);
		protected abstract string GetDocumentPropertyInternal(BCRootBase integrationRoot, string objectId, PropertyName property);
		protected abstract void InsertNativeDocumentInternal(BCRootBase writableRoot, string packageId, string fileName, string category, string documentID);

		/// <summary>
		/// A property of the native document record objectId; null if there is none.
		/// </summary>
		public string GetDocumentProperty(BCRootBase integrationRoot, string objectId, PropertyName property)
		{
			return integrationRoot == null ? null : GetDocumentPropertyInternal(integrationRoot, objectId, property);
		}

		/// <summary>
		/// The native documents of the package (all packages if null) that the integration document lists.
		/// </summary>
		public BCDocumentBase[] GetNativeDocuments(BCRootBase integrationRoot, string packageId)
		{
			return integrationRoot == null ? null : GetNativeDocumentsInternal(integrationRoot, packageId);
		}

		/// <summary>
		/// Adds the native document fileName (beside the integration document) to the update in progress.
		/// </summary>
		public void InsertNativeDocument(string packageId, string fileName, string category)
		{
			if (m_UpdateRoot == null)
				throw new InvalidOperationException("InsertNativeDocument needs an update started by BeginUpdate.");
			// The document ID comes from the path beside the integration document. For example,
			// update path dir\main with fileName n gives dir\n.
			string documentID = GetDocumentID(Path.Combine(Path.GetDirectoryName(m_UpdatePath), fileName));
			InsertNativeDocumentInternal(m_UpdateRoot, packageId, fileName, category, documentID);
		}

		/// <summary>
		/// Replaces any root still pending without ending it.
		/// </summary>
		public void BeginUpdate(BCRootBase writableRoot, string documentPath)
		{
			m_UpdateRoot = writableRoot;
			m_UpdatePath = documentPath;
			OnUpdate(ManagementUpdate.Begin);
		}

		public void CancelUpdate()
		{
			EndUpdate(false);
		}

		public void EndUpdate()
		{
			EndUpdate(true);
		}

		private void EndUpdate(bool save)
		{
			BCRootBase root = m_UpdateRoot;
			// Ending twice, or without a begin, does nothing and raises no event.
			if (root == null)
				return;
			// Cleared before saving, so a failing Save still leaves no update in progress.
			m_UpdateRoot = null;
			try
			{
				if (save)
					root.Save(m_UpdatePath);
			}
			catch
			{
				// A failed save is reported to Update handlers as Cancel; the exception still
				// propagates.
				save = false;
				throw;
			}
			finally
			{
				// The root's data is disposed whether the update was saved, cancelled or failed.
				if (root.Data != null)
					root.Data.Dispose();
				OnUpdate(save ? ManagementUpdate.End : ManagementUpdate.Cancel);
			}
		}

		protected virtual void OnUpdate(ManagementUpdate update)
		{
			if (Update != null)
				Update(this, update);
		}
	}
}

using System;
using System.IO;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	/// Business class root base.
	/// This class communicates between application and document.
	/// Please see API documentation methods and properties of this class.
	/// </summary>
	public abstract class BCRootBase : BCExplorerRootBase
	{
		/// <summary>
		/// This method must be overriden by developer to allow application to save open document to a different path.
		/// </summary>
		/// <param name="documentPath"></param>
		public abstract void Save(string documentPath);

		protected BCRootBase(DataMemberInfo oData) : base(oData)
		{
		}

		/// <summary>
		/// Returns the instance of a business class by ID. This is a delegate call to same method of respective
		/// root data class.
		/// </summary>
		/// <param name="ID"></param>
		public virtual object GetObjectByID(string ID)
		{
			// A root whose status is not Valid answers null, the same as an ID that is not found.
			if(Status == BusinessClassStatus.Valid && RootData != null)
				return RootData.GetObjectByID(ID);

			return null;
		}

		public override string DocumentMemo
		{
			get
			{
				string strRet = null;
				if(IsStatusValid)
				{
					try
					{
						// The direct cast throws when the data is not an IRootMember; that and any
						// error from the data are reported and give null.
						strRet = ((IRootMember)UnderlyingData).DocumentMemo;
					}
					catch(Exception exc)
					{
						CReports.ReportError(exc);
						strRet = null;
					}
				}

				return strRet;
			}

			set
			{
				// Nothing is written unless the status is Valid; errors are reported and the value
				// is dropped.
				if(IsStatusValid)
				{
					try
					{
						((IRootMember)UnderlyingData).DocumentMemo = value;
					}
					catch(Exception exc)
					{
						CReports.ReportError(exc);
					}
				}
			}
		}

		protected string GetFileExtension(string documentPath)
		{
			string fileExtension = null;
			
			if(documentPath != null)
			{
				try
				{
					FileInfo fileObj = new FileInfo(documentPath);
					// FileInfo.Extension keeps the leading dot, so "C:\docs\plan.xml" gives "xml"
					// after stripping. A path FileInfo rejects gives null.
					fileExtension = fileObj.Extension;
					if(fileExtension.IndexOf(".") == 0)
						fileExtension = fileExtension.Substring(1);
				}
				catch
				{
					fileExtension = null;
				}
			}

			return fileExtension;
		}

        /// <summary>
        /// Determines whether the document have been opened as read-only
        /// </summary>
        public virtual bool IsReadOnly
		{
			get
			{
				// Starts as true so that an invalid root, or data that is not an IRootMember, is
				// treated as read-only.
				bool isReadOnly = true;
				if(IsStatusValid)
				{
					IRootMember root = this.UnderlyingData as IRootMember;
					if(root != null)
						isReadOnly = root.IsReadOnly;
				}

				return isReadOnly;
			}
		}

		/// <summary>
		/// Returns the root data. This is the underlying data implemented by developer. 
		/// This data have direct access to database and designed as independent from Forms application.
		/// </summary>
		public virtual IRootMember RootData
		{
			get
			{
				return this.UnderlyingData as IRootMember;
			}
		} 
	}
}

using ELDENIA.DataStore.Engine;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	/// Business class over a data member of a document.
	/// </summary>
	public abstract class BCObjectBase : BusinessClasses.BCBase
	{
		protected BCObjectBase(DataMemberInfo dataInfo) : base(dataInfo) { }

		public virtual IMember Data
		{
			// An as-cast, so underlying data that is not an IMember gives null instead of
			// throwing.
			get { return UnderlyingData as IMember; }
		}

		public virtual string Name
		{
			get { return Data != null ? Data.Name : null; }
		}

		public bool IsStatusValid
		{
			// Exact equality, so any combination of status flags other than Valid alone makes this
			// false.
			get { return Status == BusinessClassStatus.Valid; }
		}

		/// <summary>
		/// Help topic of the object: the name of its data class.
		/// </summary>
		public string HelpTopic
		{
			get { return m_DataInfo != null ? m_DataInfo.GetRegistryName() : null; }
		}

		/// <summary>
		/// Edit mode of the object in a document opened in the given mode.
		/// </summary>
		public virtual EditMode GetEditMode(EditMode documentEditMode)
		{
			// By default the object follows the document's edit mode unchanged.
			return documentEditMode;
		}

		/// <summary>
		/// Deletes the object; false if it cannot be deleted.
		/// </summary>
		public virtual bool Delete()
		{
			return false;
		}

		/// <summary>
		/// Renames the object; false if it cannot be renamed.
		/// </summary>
		public virtual bool Rename(string newName)
		{
			return false;
		}
	}
}

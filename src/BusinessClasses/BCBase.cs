namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	/// Base of the business classes: presents a data object to the user interface.
	/// </summary>
	public abstract class BCBase
	{
		protected DataObjectInfo m_DataInfo;
		private string m_ID;

		protected BCBase(DataObjectInfo dataInfo)
		{
			m_DataInfo = dataInfo;
		}

		/// <summary>
		/// Identifier of the business class (see InitBCBaseID), made on first use.
		/// </summary>
		public string ID
		{
			get
			{
				// A null result is not cached, so InitBCBaseID runs again on the next read.
				if (m_ID == null)
					m_ID = InitBCBaseID();
				return m_ID;
			}
		}

		public string Label
		{
			// Falls back to the ID when no property editor is supplied.
			get { return PropertyEditor != null ? PropertyEditor.DisplayName : ID; }
		}

		/// <summary>
		/// Type name of the underlying data object.
		/// </summary>
		public string Type
		{
			get { return UnderlyingData != null ? UnderlyingData.GetType().Name : null; }
		}

		public object UnderlyingData
		{
			get { return m_DataInfo != null ? m_DataInfo.UnderlyingData : null; }
		}

		public virtual BusinessClassStatus Status { get; set; }

		public virtual IPropertyEditor PropertyEditor
		{
			get { return null; }
		}

		/// <summary>
		/// The ID of the underlying data member; null if the data is no member.
		/// </summary>
		protected virtual string InitBCBaseID()
		{
			ELDENIA.DataStore.Engine.IMember member = UnderlyingData as ELDENIA.DataStore.Engine.IMember;
			return member != null ? member.ID : null;
		}
	}
}

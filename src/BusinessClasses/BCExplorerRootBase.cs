namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	///	All classes aimed to be listed in Project Explorer should derive from this base.
	/// </summary>
	public abstract class BCExplorerRootBase : BCExplorerBase
	{
		protected BCExplorerRootBase(DataMemberInfo oData) : base(oData)
		{
		}

		/// <summary>
		/// Gets and sets document memo/notes attribute.
		/// </summary>
		public virtual string DocumentMemo
		{
			// Null by default.
			get
			{
				return null;
			}
			// Derived classes that store notes must override both accessors; otherwise assigned
			// values are dropped.
			set
			{
			}
		}

		public virtual ELDENIA.DataStore.Engine.IconDisplayFormat IconFormat
		{
			get
			{
				return DataStore.Engine.IconDisplayFormat.w16h16;
			}
		}

		/// <summary>
		/// Returns a list of tool box groups.
		/// </summary>
        public virtual Toolbox.ToolboxGroup[] GetToolboxGroups()
		{
			// Null means no toolbox groups, so callers must handle null as well as empty arrays.
			return null;
		}

		public virtual bool DoesNeedTips()
		{
			return false;
		}
	}
}

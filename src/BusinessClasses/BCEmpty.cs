using ELDENIA.ADK.UI.VirtualDataClasses;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	/// Summary description for BCEmpty.
	/// </summary>
	public class BCEmpty : BCExplorerBase
	{

		/// <summary>
		/// Wraps a VirtualDSEmpty created from the given name.
		/// </summary>
		public BCEmpty(string name) : this(new DataMemberInfo(new VirtualDSEmpty(name)))
		{
		}

		public BCEmpty(DataMemberInfo data) : base(data)
		{
		}

		/// <summary>
		/// Returns null rather than an empty array, so callers must check for null.
		/// </summary>
		public override BCExplorerBase[] GetChildren()
		{
			// No children are available.
			return null;
		}
		
		public override string ExplorerID
		{
			get
			{
				// Null result avoid syncronization
				// Avoid using this object for synchronization.
				return null;
			}
		}
	}
}

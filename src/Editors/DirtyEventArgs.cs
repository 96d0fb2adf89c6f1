using System;

namespace ELDENIA.ADK.UI.Editors
{
	/// <summary>
	/// Event data carrying the previous dirty state.
	/// </summary>
	public class DirtyEventArgs : EventArgs
	{
		#region Variables
		private readonly bool m_oldValue;
		#endregion //Variables
		
		public DirtyEventArgs( bool oldValue )
		{
			m_oldValue = oldValue;
		}

		public bool OldValue
		{
			get { return m_oldValue; }
		}
	}
}

using System;

namespace ELDENIA.ADK.UI
{
	public enum ManagerStateInfo
	{
		/// <summary>
		/// The explicit zero keeps this member the enum's default value.
		/// </summary>
		FormsApplicationLoaded = 0,
	}

	public class ManagerStateEventArgs : EventArgs
	{
		public ManagerStateEventArgs(ManagerStateInfo info)
		{
			Info = info;
		}

		/// <summary>
		/// Set only in the constructor, so handlers cannot change it.
		/// </summary>
		public ManagerStateInfo Info { get; private set; }
	}

	public delegate void ManagerStateEventHandler(object sender, ManagerStateEventArgs e);
}

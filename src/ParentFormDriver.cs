/*
 * Hands the service manager a new MDIParent as its parent form, and raises DriverStop when
 * disposed.
 */
using System;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Registration;
using ComCtrlsNet;

using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI
{
	[ManagerDriverAttribute(10)]
	public class ParentFormDriver : IManagerDriver, IDisposable
	{
		#region IManagerDriver Members

		public void ReceiveManagerInfo(CServiceManager.ManagerInfo info)
		{
			info.ParentForm = new MDIParent();
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Reachable only through an IDisposable reference; it runs OnDriverStop so DriverStop
		/// subscribers learn of the disposal.
		/// </summary>
		void IDisposable.Dispose()
		{
			OnDriverStop();
		}

		#endregion

		#region Driver Stop Members

		public event EventHandler DriverStop;

		protected virtual void OnDriverStop()
		{
			if (DriverStop != null)
			{
				DriverStop(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}

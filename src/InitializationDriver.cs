using System;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Commands;
using System.Windows.Forms;
using System.IO;

namespace ELDENIA.ADK.UI
{
	[ManagerDriver(30)]		// Initialization driver should be created very early
	public class InitializationDriver : IManagerDriver, IDisposable
	{
		public event EventHandler DriverStop;

		/// <summary>
		/// The hook on closing is attached before the default package services load. The cast
		/// throws unless the parent is an MDIParent.
		/// </summary>
		public InitializationDriver()
		{
			((MDIParent)CServiceManager.Instance.Parent).ClosingCommited += new EventHandler(MDIParent_ClosingCommited);

			CServiceManager.Instance.LoadPackageServices(CServiceManager.DefaultPackage);
		}

		/// <summary>
		/// Disposing only raises DriverStop; the ClosingCommited handler stays attached.
		/// </summary>
		void IDisposable.Dispose()
		{
			OnDriverStop();
		}

		protected virtual void OnDriverStop()
		{
			if (DriverStop != null)
				DriverStop(this, EventArgs.Empty);
		}

		#region IManagerDriver Members

		public void ReceiveManagerInfo(CServiceManager.ManagerInfo info)
		{
			// Tells the whole application that the ApplicationLoaded is active
			CStateServiceProvider.Instance.SetState(new Application_ApplicationLoaded(true));
			GeneralProperties.Instance.ApplicationReady = true;

			ApplicationCommands.Instance.ExecuteServiceCommands();

			// Does it need to open a document?
			Command cmd = ApplicationCommands.ApplicationOption;
			// A document opens only when the first option parameter is specified and has no
			// invalid path characters. The open is queued as a task rather than run inside this
			// call.
			if (!cmd.IsEmpty && cmd.Params.Count > 0 && cmd.Params[0].IsSpecified)
			{
				string documentPath = cmd.Params[0].ParameterValue;
				if (!InvalidPath.Check(documentPath))
					ApplicationServerServiceProvider.Instance.AddTask( () => CDataAccessServiceProvider.Instance.OpenDocument(new FileInfo(documentPath), null, true));
			}
		}

		#endregion

		private void MDIParent_ClosingCommited(object sender, EventArgs e)
		{
			// If it is still loaded, tells the whole application that the ApplicationLoaded is not anymore active
			if (((StateBoolean)CStateServiceProvider.Instance.GetState(typeof(Application_ApplicationLoaded))).Value)
				CStateServiceProvider.Instance.SetState(new Application_ApplicationLoaded(false));
		}
	}
}

using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using System.Windows.Forms;
using System.Diagnostics;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// COM class that forwards calls to the running application's service. It starts the
	/// application first when the service is not in the running object table.
	/// </summary>
	[ProgId("VisD.Application")]
	[Guid("6B1D140D-4286-474C-8D6A-65720FD34EE6")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IApplicationServerService))]
	[ComVisible(true)]
	public class ApplicationProxy : IApplicationServerService
	{
		private const string _GUID = "6B1D140D-4286-474C-8D6A-65720FD34EE6";
		private const string _ProgId = "VisD.Application";

		private IApplicationServerService m_service = null;

		[System.Runtime.InteropServices.ComRegisterFunction]
		static void RegisterFunction(Type t)
		{
			try
			{
				// Stores this assembly's path as the CLSID's local server; the constructor reads
				// it back to launch the application.
				using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID\\{" + _GUID + "}\\LocalServer32"))
					key.SetValue(null, t.Assembly.Location);

				COMHelper.RegisterInterface(typeof(IApplicationServerService));
			}
			catch { }
		}

		[System.Runtime.InteropServices.ComUnregisterFunction]
		static void UnregisterFunction(Type t)
		{
			try
			{
				Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\{" + _GUID + "}");

				COMHelper.UnregisterInterface(typeof(IApplicationServerService));
			}
			catch { }
		}

		public ApplicationProxy()
		{
			if (GetService() == null)
			{
				string executablePath = GetApplicationExecutablePath();

				if (executablePath != null)
				{
					using (Process p = Process.Start(executablePath, "/nosplash"))
						p.WaitForInputIdle(-1);

					// Polls every 100 ms, at most 600 times.
					for (int wait = 0; GetService() == null && wait < 600; wait++)		// a minute at most
					{
						System.Threading.Thread.Sleep(100);
					}
				}
			}
		}

		string GetApplicationExecutablePath()
		{
			using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID\\{" + _GUID + "}\\LocalServer32"))
			{
				if (key != null)
					return key.GetValue(null) as string;
			}

			return null;
		}

		public IApplicationServerService GetService()
		{
			try
			{
				if (m_service == null)
				{
					m_service = System.Runtime.InteropServices.Marshal.GetActiveObject("VisD.ApplicationService") as IApplicationServerService;
				}
			}
			catch { }

			return m_service;
		}

		#region IApplicationServerService Members

		/// <summary>
		/// When no service can be found, this call and the others below do nothing.
		/// </summary>
		public void OpenDocument(string fullPath, object[] args)
		{
			if (GetService() != null)
				GetService().OpenDocument(fullPath, args);
		}

		public void CloseDocument()
		{
			if (GetService() != null)
				GetService().CloseDocument();
		}

		public void Activate()
		{
			if (GetService() != null)
				GetService().Activate();
		}

		public void RunServiceMethod(string service, string methodName, object[] args)
		{
			if (GetService() != null)
				GetService().RunServiceMethod(service, methodName, args);
		}
		#endregion
	}

}

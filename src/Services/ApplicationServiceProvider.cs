using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.VirtualDataClasses;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// The main window's title, the recent documents of each package, the document dialogs that menu items name,
	/// and what the AtStartup preference opens once the main window has loaded.
	/// </summary>
	[ServiceProvider(ServiceStartup.Initialize, "CRegistryServiceProvider", "LocalSettingsServiceProvider", "CUserPreferencesService", "CStateServiceProvider")]
	public class ApplicationServiceProvider : IDisposable
	{
		/// <summary>
		/// One processor per registry package, built once here. The all-packages list is the one
		/// whose PackageId is CServiceManager.DefaultPackage.
		/// </summary>
		private readonly RecentFilesProcessor[] m_Processors;
		private Dictionary<string, IDocumentDialog> m_Dialogs;

		public ApplicationServiceProvider()
		{
			// Every processor starts with the depth read once at this point.
			// RefreshTitleAndRecentList later applies the current preference to all of them.
			int depth = RecentDocumentsListDepth;
			m_Processors = CRegistryServiceProvider.Instance.SelectNodes("//applicationPackages/package")
				.Select(package => new RecentFilesProcessor(package.Attributes["id"], depth)).ToArray();
			// Reset Recent List clears the list of all packages: the packages' lists are cleared with it, and the open documents come back
			RecentFiles.Cleared += delegate
			{
				// The all-packages list is skipped because its clearing is what raised this event.
				foreach (RecentFilesProcessor processor in m_Processors.Where(p => p.RecentFiles != RecentFiles))
					processor.RecentFiles.Clear();
				// Nothing is open any more, so only the open documents come back into the emptied
				// lists.
				RefreshTitleAndRecentList();
			};
			CServiceManager.Instance.ManagerStateUpdate += new ManagerStateEventHandler(ManagerStateUpdate);
			CStateServiceProvider.Instance.SubscribeState(new StateChangeHandler(DocumentLoaded), typeof(DataAccess_DocumentLoaded));
		}

		public void Dispose()
		{
			// Removing a new delegate instance works because delegates compare equal by target and
			// method.
			CServiceManager.Instance.ManagerStateUpdate -= new ManagerStateEventHandler(ManagerStateUpdate);
			CStateServiceProvider.Instance.UnsubscribeState(new StateChangeHandler(DocumentLoaded), typeof(DataAccess_DocumentLoaded));
		}

		public static ApplicationServiceProvider Instance
		{
			get { return (ApplicationServiceProvider)CServiceManager.Instance.Services[typeof(ApplicationServiceProvider)]; }
		}

		#region Recent documents and title

		/// <summary>
		/// The recent documents of all packages.
		/// </summary>
		public RecentFilesList RecentFiles
		{
			// First throws InvalidOperationException if no registry package has the default
			// package's ID.
			get { return m_Processors.First(processor => processor.PackageId == CServiceManager.DefaultPackage).RecentFiles; }
		}

		/// <summary>
		/// The recent documents per package of the registry.
		/// </summary>
		public RecentFilesProcessor[] RecentFilesProcessors
		{
			get { return m_Processors; }
		}

		private static int RecentDocumentsListDepth
		{
			// Convert.ToInt32 gives 0 for a null option and throws FormatException for non-numeric
			// text.
			get { return Convert.ToInt32(CUserPreferencesService.Instance.GetOptionItem("Environment/Settings/RecentDocumentsListDepth")); }
		}

		/// <summary>
		/// Shows the open document's name in the main window's title and puts the open documents first in the
		/// recent lists (of all packages and of their package).
		/// </summary>
		public void RefreshTitleAndRecentList()
		{
			CDataAccessServiceProvider dataAccess = CDataAccessServiceProvider.Instance;
			string title = GeneralProperties.Instance.ProductName;
			int depth = RecentDocumentsListDepth;
			foreach (RecentFilesProcessor processor in m_Processors)
				processor.RecentFiles.Depth = depth;
			// The document port comes after the integration port. When both are loaded, the title
			// shows the document port's name, and each port's document is added in that order.
			foreach (DataAccessPort port in new DataAccessPort[] { dataAccess.IntegrationPort, dataAccess.DocumentPort })
			{
				if (port.IsLoaded)
				{
					title = port.DocumentName + " - " + GeneralProperties.Instance.ProductName;
					// Each open document goes into the all-packages list and into its own
					// package's list.
					foreach (RecentFilesProcessor processor in m_Processors.Where(p => p.PackageId == CServiceManager.DefaultPackage || p.PackageId == port.DocumentPackageID))
						processor.RecentFiles.AddRecentFile(new RecentFile(port.DocumentFullName));
				}
			}
			// With nothing loaded, the title is the product name alone.
			CServiceManager.Instance.Parent.Text = title;
		}

		public void OpenRecentDocument(string path)
		{
			CDataAccessServiceProvider.Instance.OpenDocument(new FileInfo(path), null, true);
		}

		private void DocumentLoaded(StateBase state)
		{
			RefreshTitleAndRecentList();
		}

		#endregion

		#region Document dialogs

		/// <summary>
		/// The document dialogs of the registry menu items of action type Dialog (@actionClass in @actionAssembly), one instance each.
		/// </summary>
		public IDocumentDialog[] GetDialogs()
		{
			return Dialogs.Values.ToArray();
		}

		/// <summary>
		/// The document dialog of the menu item; null if the item names none.
		/// </summary>
		public IDocumentDialog GetDialog(string menuItemFullId)
		{
			IDocumentDialog dialog;
			Dialogs.TryGetValue(menuItemFullId, out dialog);
			return dialog;
		}

		private Dictionary<string, IDocumentDialog> Dialogs
		{
			get
			{
				// Built on first use only. Menu items registered afterwards are not picked up.
				if (m_Dialogs == null)
				{
					m_Dialogs = new Dictionary<string, IDocumentDialog>();
					foreach (CRegistryNode node in CRegistryServiceProvider.Instance.SelectNodes("//menuItem[@actionType='Dialog']"))
						if (!m_Dialogs.ContainsKey(FullID(node)))
							m_Dialogs.Add(FullID(node), (IDocumentDialog)ReflectionHelper.CreateInstance(
								ReflectionHelper.GetTypeFromAssembly(node.Attributes["actionAssembly"], node.Attributes["actionClass"]), null));
				}
				return m_Dialogs;
			}
		}

		/// <summary>
		/// The menu item's IDs from the top menu down, joined by '/'.
		/// </summary>
		private static string FullID(CRegistryNode menuItem)
		{
			string id = menuItem.Attributes["id"];
			// The walk stops at the first ancestor that is not a menuItem. Example: item "Open"
			// inside menuItem "File" gives "File/Open".
			for (CRegistryNode node = menuItem.ParentNode; node != null && node.Name == "menuItem"; node = node.ParentNode)
				id = node.Attributes["id"] + "/" + id;
			return id;
		}

		#endregion

		#region Start-up

		private void ManagerStateUpdate(object sender, ManagerStateEventArgs e)
		{
			// a document named on the command line opens instead
			if (e.Info == ManagerStateInfo.FormsApplicationLoaded && ApplicationCommands.ApplicationOption.IsEmpty)
				ApplicationServerServiceProvider.Instance.AddTask(OpenAtStartup);
		}

		/// <summary>
		/// Opens what the AtStartup preference names: the Start Page, the last loaded document or the open document dialog.
		/// </summary>
		private void OpenAtStartup()
		{
			// Any other preference value opens nothing.
			switch (CUserPreferencesService.Instance.GetOptionItem("Environment/Settings/AtStartup").ToString())
			{
				case GeneralPanel.OPTION_VALUE_SHOW_START_PAGE:
					EditorWindowsServiceProvider.Instance.OpenEditor("StartUpScreen", new SCStartUpScreenObject(new DataMemberInfo(new VDCStartUpScreenObject())));
					break;
				case GeneralPanel.OPTION_VALUE_OPEN_LAST_LOADED_DOCUMENT:
					string path = CUserPreferencesService.Instance.GetOptionItem("Environment/Settings/LastLoadedDocumentPath") as string;
					if (!string.IsNullOrEmpty(path))
						OpenRecentDocument(path);
					break;
				case GeneralPanel.OPTION_VALUE_SHOW_OPEN_DOCUMENT_DIALOG:
					IDocumentDialog dialog = GetDialogs().FirstOrDefault(d => d.DialogType == DialogType.OpenDocument);
					if (dialog != null)
						dialog.ShowDocumentDialog(null);
					break;
			}
		}

		#endregion
	}
}

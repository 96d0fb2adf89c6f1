/*
 * Base for the application's common file dialogs: derived classes supply ShowDialog and Result,
 * while this class ties the dialog's initial directory to a user-preferences entry and offers
 * static helpers for building file filters and checking a chosen path. Each instance subscribes to
 * the preferences service when it is constructed. Setting InitialDirectoryUserPreferencesKey pulls
 * the stored directory at once, and later updates to that key's topic push the new value into
 * InitialDialogDirectory, whose change hook subclasses override. The check helpers return true
 * when they find a problem and hand back a localized message.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Dialogs
{
	public abstract class CommonDialogEx
	{
		#region Public Interface (3)

		public abstract string Result
		{
			get;
		}

        public abstract DialogResult ShowDialog();

		public event EventHandler InitialDirectoryUserPreferencesKeyChanged;

		#endregion Public Interface

		#region Class Variables (3)

		protected string m_InitialDialogDirectory = "";
		protected string m_DialogID;
		protected string m_InitialDirectoryUserPreferencesKey;

		#endregion Class Variables

		#region Constructors (1)

		protected CommonDialogEx(string dialogID)
		{	
			m_DialogID = dialogID;
			// The singleton service holds this handler, so the dialog stays reachable from it and
			// hears every group update, which the handler then filters by topic.
			CUserPreferencesService.Instance.OptionItemsGroupUpdated += new OptionItemsGroupUpdatedHandler(UPSP_OptionItemsGroupUpdated);
		}

		#endregion Constructors

		#region Properties (3)

		public string DialogID
		{
			get
			{
				return m_DialogID;
			}
		}

		/// <summary>
		/// Sets the user preferences handle which will automatically update
		/// the InitialDirectory in the dialog on successful completion
		/// </summary>
		public string InitialDirectoryUserPreferencesKey
		{
			get
			{
				return m_InitialDirectoryUserPreferencesKey;
			}
			set
			{
				m_InitialDirectoryUserPreferencesKey = value;
				OnInitialDirectoryUserPreferencesKeyChanged();
			}
		}

		protected string InitialDialogDirectory
		{
			get
			{
				return m_InitialDialogDirectory;
			}
			set
			{
				m_InitialDialogDirectory = value;
				// The hook runs on every assignment, even when the value is unchanged; the
				// preferences handler compares before it assigns.
				OnInitialDialogDirectoryChanged();
			}
		}

		#endregion Properties

		#region Methods (8)

		// Public Methods (1) 

		/// <summary>
		/// Generates a filter from registered DocumentExtensionCategory classes with the
		/// provided categories.
		/// </summary>
		/// <param name="packageIDs">Package IDs to search</param>
		/// <param name="categories">Categories to search for</param>
		/// <returns>A generated filter.</returns>
		public static FileFilter GenerateFilter(string[] packageIDs, 
			params DocumentExtensionCategory[] categories)
		{
			FileFilter filter = new FileFilter();
			filter.AddPackageCategoriesFilterLines( packageIDs, categories );
			return filter;
		}

		/// <summary>
		/// Generates a filter from registered DocumentExtensionCategory classes with the
		/// provided categories.
		/// </summary>
		/// <param name="packageIDs">IDs of packages to search</param>
		/// <returns>A generated file filter.</returns>
		public static FileFilter GenerateFilter(params string[] packageIDs)
		{
			// Passes null as the categories array, so no category list is supplied.
			return GenerateFilter(packageIDs, null);
		}

		/// <summary>
		/// Generates a filter from document extension infos.
		/// </summary>
		/// <param name="documentExtensions">Document extensions to filter on.</param>
		/// <returns>A file filter.</returns>
		public static FileFilter GenerateFilter(params DocumentExtensionInfo[] documentExtensions) 
		{
			FileFilter filter = new FileFilter();
			filter.AddDocumentExtensionsFilterLines(documentExtensions);
			return filter;
		}

		/// <summary>
		/// Generates a filter from registered DocumentExtensionCategory classes with the
		/// provided categories.
		/// </summary>
		/// <param name="categories">Categories to filter on</param>
		/// <returns>A generated file filter.</returns>
		public static FileFilter GenerateFilter(params DocumentExtensionCategory[] categories)
		{
			FileFilter filter = new FileFilter();
			filter.AddPackageCategoriesFilterLines(categories);
			return filter;
		}
		// Private Methods (1) 

		/// <summary>
		/// Check whether colon mark is a part of user input string.
		/// </summary>
		/// <param name="path">string to be checked</param>
		/// <returns>whether the file path is valid or not</returns>
		private static bool CheckColonInvalid(string path)
		{
			// Starting at -1 makes the first search begin at index 0. A colon is allowed only at
			// index 1, the drive position: "C:\docs" gives false, while "C:\a:b" or "docs:x" give
			// true.
			int indexOfColon = -1;
			while ((indexOfColon = path.IndexOf(":", indexOfColon+1)) != -1)
				if (indexOfColon != 1)
					return true;

			return false;
		}

		// Public Methods (3) 

		public static bool CheckForUseOfIllegalCharacters(string filePath, out string message)
		{
			// This overload accepts backslashes; only the three-argument form with ignoreBackslash
			// false rejects them.
			return CheckForUseOfIllegalCharacters( filePath, true, out message );
		}

		public static bool CheckForUseOfIllegalCharacters(string filePath, bool ignoreBackslash, out string message)
		{
			message = null;
			// True means the path is illegal: InvalidPath.Check flagged it, a colon sits outside
			// the drive position, or a backslash appears when backslashes are not ignored.
			if ( InvalidPath.Check(filePath) || CheckColonInvalid(filePath) || ( !ignoreBackslash && 
				(filePath.IndexOf('\\') != -1) ) ) 
			{
				message = ELDENIA.ADK.UI.Editors.ResourceReader.GetResourceString(
					"ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources",
					CServiceManager.Instance.ApplicationResourceAssembly,
					"CommonDialogEx.InvalidChars");
				return true;
			}
			return false;
		}

		public static bool CheckForUseOfIllegalFileExtension(string filePath, FileFilter filter, out string message)
		{
			message = null;
			// The comparison uses the extension as returned by FilterExtension.GetShortExtension;
			// a match with any filter extension, or a "*" wildcard, accepts the path.
			string ext = FilterExtension.GetShortExtension(Path.GetExtension(filePath));

			if ( filter != null ) 
			{
				FilterExtensions filterExts = filter.GetFilterExtensions();
				if ( filterExts != null ) 
				{
					foreach ( FilterExtension filterExt in filterExts ) 
					{
						string shortExt = filterExt.GetShortExtension();
						if ( shortExt == ext || shortExt == "*" ) 
						{
							return false;
						}
					}
				}
			}

			// Reached when the filter is null, has no extensions, or none of them match; the
			// message names the rejected extension in place of %extension%.
			message = ELDENIA.ADK.UI.Editors.ResourceReader.GetResourceString(
				"ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources",
				CServiceManager.Instance.ApplicationResourceAssembly,
				"CommonDialogEx.IllegalExtension");
			message = message.Replace("%extension%", ext);

			return true;
		}

		public static bool PromptForFileOverwrite(string filePath)
		{
			string message;
			// The read-only wording is chosen only when the file exists and has the ReadOnly
			// attribute. An empty path or a missing file gets the plain overwrite prompt.
			if (!string.IsNullOrEmpty(filePath) &&
				System.IO.File.Exists(filePath) &&
				((File.GetAttributes(filePath) & FileAttributes.ReadOnly) ==
				FileAttributes.ReadOnly))
			{
				message = ELDENIA.ADK.UI.Editors.ResourceReader.GetResourceString(
					"ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources",
					CServiceManager.Instance.ApplicationResourceAssembly,
					"CommonDialogEx.OverwritePromptRO");
				message = message.Replace("%document%", filePath);
			}
			else
			{
				message = ELDENIA.ADK.UI.Editors.ResourceReader.GetResourceString(
					"ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources",
					CServiceManager.Instance.ApplicationResourceAssembly,
					"CommonDialogEx.OverwritePrompt");
				message = message.Replace("%document%", filePath);
			}

			
			// Only a Yes answer returns true; No returns false.
			if (CReports.ReportInfo(message, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) ==
				DialogResult.Yes )
			{
				return true;
			}

			return false;
		}
		// Protected Methods (2) 

		protected virtual void OnInitialDialogDirectoryChanged()
		{
		}

		protected virtual void OnInitialDirectoryUserPreferencesKeyChanged()
		{
			// Runs the update handler directly with the key's topic, so the stored directory loads
			// now instead of at the next preferences update, then raises the public event.
			UPSP_OptionItemsGroupUpdated(this, new OptionItemsGroupUpdatedArguments(
				CUserPreferencesService.GetTopicFromKey(InitialDirectoryUserPreferencesKey)));
			if (this.InitialDirectoryUserPreferencesKeyChanged != null)
				this.InitialDirectoryUserPreferencesKeyChanged(this, EventArgs.Empty);
		}

		#endregion Methods

		#region Delegate Methods (1)

		private void UPSP_OptionItemsGroupUpdated(object sender,OptionItemsGroupUpdatedArguments args)
		{
			// An unset or empty key, or an update for another topic, leaves the directory alone.
			if (this.InitialDirectoryUserPreferencesKey != null &&
				this.InitialDirectoryUserPreferencesKey != "" &&
				args.OptionItemsGroup == CUserPreferencesService.GetTopicFromKey(InitialDirectoryUserPreferencesKey)) 
			{
				string newDir = (string) CUserPreferencesService.Instance.GetOptionItem(this.InitialDirectoryUserPreferencesKey);

				// This comparison keeps OnInitialDialogDirectoryChanged from firing when the
				// stored value has not changed.
				if (this.InitialDialogDirectory != newDir)
					this.InitialDialogDirectory = newDir;
			}
		}

		#endregion Delegate Methods
	}
}

/*
 * Converts a document file to the current document format, started either by the command-line
 * "convert" command or by a menu entry that opens a file dialog. ExecuteCommand checks that the
 * file exists, gets a DocumentManagementBase for it and converts only when conversion is available
 * and the stored format is older than the current one. The instance flag IsStartedFromCommandLine
 * picks the mode. When it is false, ExecuteCommand adds status bar text, logging and a progress
 * window, and ConvertCore adds progress notifications. The menu handler clears this flag before
 * converting, and nothing sets it back.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Dialogs;
using ELDENIA.ADK.UI.Diagnostics;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.Commands
{
	[CommandAttribute("convert")]
	public class ConvertCommand : CommandAction
	{
		protected const string LABEL_CONVERTING_DATA = "Converting";

		protected CommandParameter m_document;

		// handling command for Main Menu, explorer and startup scenario
		private bool IsStartedFromCommandLine = true;

		protected const string _OPEN_DOCUMENT_ID = "SolutionOpenDocument";
		#region constructor

		public ConvertCommand(string[] args)
			: base(args)
		{
			m_document = new CommandParameter(0, args);

			Params.Add(m_document);
		}

		#endregion

		#region public properties

		public override string CommandName
		{
			get
			{
				return "convert";
			}
		}

		public override string CommandDescription
		{
			get
			{
				return "/" + this.CommandName + "<documentName> - converts document to current version.";
			}
		}

		public string DocumentName
		{
			get
			{
				return m_document.ParameterValue;
			}
		}

		#endregion

		#region CommandAction Members

		public override MenuCommandDef GetMenuCommand()
		{
			return new MenuCommandDef("Convert Document...", 50, new EventHandler(MenuHandlerConvertDocument));
		}

		#region services

		public override bool ServicesRequired
		{
			get
			{
				// show window in Startup for all scenarios, because after conversion file should be re-opened
				return true;
			}
		}


		#endregion

		#endregion

		#region private members

		/// <summary>
		/// Returns true only when ConvertCore reports success. A missing file, unavailable
		/// conversion, an already current format, a newer format or a caught exception all end in
		/// false.
		/// </summary>
		protected bool ExecuteCommand(string documentFileName)
		{
			// Flag to determine if we need to refresh status bar when we exit
			bool reset_StatusBar = false;
			StatusBarServiceProvider statusService = null;

			try
			{
				if (System.IO.File.Exists(documentFileName))
				{
					// determine data manager
					DocumentManagementBase dm = DocumentManagementBase.FromFileName(documentFileName);

					// determine the format of the foreign document
					DocumentFormat documentFormat = dm.GetDocumentFormat(documentFileName);

					if (dm.IsConversionAvailable(documentFormat))
					{
						// Formats are compared by ordering: older formats are converted, equal
						// ones get an info message, and newer ones fall through with no message.
						if (documentFormat < dm.GetCurrentDocumentFormat())
						{
							reset_StatusBar = true;
							// The command-line and static paths leave the flag true, so they
							// convert with no status text, log entry or progress window.
							if (!IsStartedFromCommandLine)
							{

								statusService = StatusBarServiceProvider.Instance;
								statusService.StatusPanel.Text = "Converting...";
								// write to log
								DiagnosticLogItem diaItem = new DiagnosticLogItem(String.Format(CServiceManager.Instance.ApplicationResourceReader.GetString("", "ConvertCommands.ConversionStarts"), documentFileName), DiagSeverity.Information, DiagAudience.Exception);
								DiagnosticsService.Instance.LogItem(diaItem);

								bool conversionResult = false;
								// The delegate stores ConvertCore's outcome in conversionResult,
								// which is returned after ShowProgress.
								CProgress.ShowProgress(LABEL_CONVERTING_DATA + String.Format(" '{0}' Document", System.IO.Path.GetFileName(documentFileName)), delegate(CProgress p)
								{
									p.ProgressMin = 0;
									p.ProgressMax = 100;
									p.ProgressValue = 0;
									conversionResult = ConvertCore(dm, documentFileName);
								}
								);
								return conversionResult;
							}
							else // coversion performed by modeler startup
							{
								return ConvertCore(dm, documentFileName);
							}
						}
						else if (documentFormat == dm.GetCurrentDocumentFormat())
						{
							CReports.ReportInfo("The document data are stored in the latest format. There is no need for conversion.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
					// Conversion is not available.
					else
					{
						// Reports appear only when ApplicationCommands.Silent is empty.
						if (ApplicationCommands.Silent.IsEmpty)
						{
							CReports.UniReport("Conversion is not available for " + dm.PackageID + " package document format '" + documentFormat.ToString() + "'.");
						}
					}
				}
				// Document does not exist.
				else
				{
					if (ApplicationCommands.Silent.IsEmpty)
					{
						CReports.UniReport("Document \"" + documentFileName + "\" doesn't exist.");
					}
				}
			}
			catch (Exception exception)
			{
				CReports.ReportError(exception);
			}
			finally
			{
				// if conversion actually ran try to reset status
				if (reset_StatusBar && !IsStartedFromCommandLine)
				{
					// statusService is assigned only under this same condition, so the guard keeps
					// it from being null here.
					statusService.ResetStatus();
				}
			}
			return false;
		}


		/// <summary>
		/// Command Execution
		/// for GUI conversion command will be opened from conversion dialog 
		/// for non-GUI conversion the document name will be taken from the commandline
		/// </summary>
		public override void Execute()
		{
			// The result is ignored, and StopManagerExecutionException is thrown whether
			// conversion succeeded or not, so no later command runs.
			ExecuteCommand(DocumentName);

			// stop any further command processing!
			throw new StopManagerExecutionException();
		}
		#endregion

		private void MenuHandlerConvertDocument(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialogEx dlg = OpenFileDialogEx.GetInstance("ConvertOpen");
				FileFilter filter = new FileFilter();

				filter.AddPackageCategoriesFilterLines();
				filter.AddAllSupportedFilesFilterLine();

				// sort filters by lenght
				filter.Lines.Sort();
				dlg.FileFilter = filter;

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// indicate that it started via menu
					IsStartedFromCommandLine = false;
					// The flag stays false for any later run on this instance.
					this.ExecuteCommand(dlg.FileName);
				}
			}
			catch (Exception ex)
			{
				CReports.ReportError(ex);
			}
		}

		/// <summary>
		/// Builds a fresh instance whose flag is true, so it converts without progress UI and does
		/// not throw StopManagerExecutionException.
		/// </summary>
		public static void Execute(string documentFileName)
		{
			ConvertCommand cmd = new ConvertCommand(new string[] { documentFileName });
			cmd.ExecuteCommand(documentFileName);
		}

		private bool ConvertCore(DocumentManagementBase dm, String documentFileName)
		{
			ConversionInfo conInfo = new ConversionInfo(documentFileName);
			if (!IsStartedFromCommandLine)
			{
				// Progress callbacks are wired only in menu mode, where a progress window exists
				// to receive them.
				conInfo.ProgressNotificationDelegate = new ConversionProgressNotificationDelegate(ConversionNotificationHandler);
			}
			bool result = dm.ConvertDocument(conInfo);

			if (result)
			{
				if (!IsStartedFromCommandLine)
				{
					// The log entry names the first Backup output document that the conversion
					// recorded in conInfo.
					String bak_name = conInfo.GetFirstOutputDocument(DocumentType.Backup).DocumentPath;
					DiagnosticLogItem diaItem = new DiagnosticLogItem(String.Format(CServiceManager.Instance.ApplicationResourceReader.GetString("", "ConvertCommands.ConversionSuccess"), documentFileName, bak_name), DiagSeverity.Information, DiagAudience.System);
					DiagnosticsService.Instance.LogItem(diaItem);
				}

				if (ApplicationCommands.Silent.IsEmpty)
				{
					CReports.UniReport("Document \"" + documentFileName + "\" was successfully converted.");
				}
			}

			return result;
		}

		private void ConversionNotificationHandler(String message, int progress)
		{
			CProgress.SetLabel(message);
			// Caps progress at 100, so 130 shows as 100 while 40 passes unchanged; values below
			// zero are not adjusted.
			CProgress.SetValue(progress < 100 ? progress : 100);
		}

	}
}

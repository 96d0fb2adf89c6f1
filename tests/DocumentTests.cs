using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arena.Core;
using ComCtrlsNet;
using DocumentPackage;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Diagnostics;
using ELDENIA.ADK.UI.Dialogs;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.VirtualDataClasses;
using ELDENIA.DataStore.Engine;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	public class DocumentTests
	{
		#region Helpers

		/// <summary>
		/// Runs the test with the services started, in a new folder for its documents; boxes are closed.
		/// </summary>
		internal static void WithServices(Action<string> test, params string[] args)
		{
			new ApplicationCommands(args);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			string folder = Path.Combine(Path.GetTempPath(), "adk-documents-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				UiTestHelper.RunClosingBoxes(() => test(folder));
			}
			finally
			{
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
				Directory.Delete(folder, true);
			}
		}

		internal static FileInfo WriteDocument(string folder, string name, string format, string content)
		{
			string path = Path.Combine(folder, name);
			File.WriteAllText(path, "<document id='root' DocumentID='" + Guid.NewGuid() + "' DocumentFormat='" + format + "'>" + content + "</document>");
			return new FileInfo(path);
		}

		private static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		/// <summary>
		/// What OpenDocument does once the licence check of BeforeOpenDocument has passed: the format check,
		/// the load and the states.
		/// </summary>
		internal static bool OpenBehindLicenceCheck(DataAccessPort port, FileInfo document)
		{
			UseManagement(port, document);
			object[] check = { document, false };
			if ((bool)Call(port, "DocumentFormatCheck", check) && (bool)Call(port, "LoadDocumentData", check[0], null, false))
				Call(port, "AfterOpenDocument", true);
			return port.IsLoaded;
		}

		/// <summary>
		/// Opens a sample document of the user's folder behind the licence check.
		/// </summary>
		internal static bool OpenSample(string content)
		{
			return OpenBehindLicenceCheck(CDataAccessServiceProvider.Instance.DocumentPort, WriteDocument(Environment.GetEnvironmentVariable("HOME"), "sample.a23", "2.0", content));
		}

		/// <summary>
		/// The document management of the document, as BeforeOpenDocument and BeforeNewDocument pick it.
		/// </summary>
		private static void UseManagement(DataAccessPort port, FileInfo document)
		{
			typeof(DataAccessPort).GetField("m_dm", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(port, DocumentManagementBase.FromFileName(document.FullName));
		}

		private static bool StateValue<T>() where T : StateBoolean
		{
			return CStateServiceProvider.Instance.GetState<T>().Value;
		}

		#endregion

		[Fact]
		public void DocumentFormatsCompareByVersionAndInvalidOnesNeverOrder()
		{
			DocumentFormat old = new DocumentFormat("1.9"), current = new DocumentFormat("2.0"), invalid = new DocumentFormat("x");

			Assert.True(old < current && current > old && !(current < old));
			Assert.True(current == new DocumentFormat("2") && current != old);
			Assert.False(invalid.IsValidFormat || invalid < current || invalid > current || invalid == current);
			Assert.True(invalid == DocumentFormat.InvalidDocumentFormat && (DocumentFormat)null == null && current != null);
			Assert.Equal("?", invalid.ToString());
		}

		[Fact]
		public void LicenceRefusesEveryKey()
		{
			foreach (string key in new[] { "ELDENIA.Sample", "ELDENIA.Sample.ALF", "" })
			{
				Job job;
				Assert.False(RSIFTA.Inst.CheckOutJob(key, out job));
				Assert.Contains("'" + key + "'", job.GetErrorDescription());
			}
		}

		[Fact]
		public void StoreRoundTripThroughTheRootBusinessClass()
		{
			WithServices(folder =>
			{
				string path = Path.Combine(folder, "round.a23");
				DocumentManagementBase management = DocumentManagementBase.FromFileExtension("a23");
				BCRootBase root = management.CreateDocument(path, null, null);
				RootMember data = (RootMember)root.Data;
				data.AddMember("b").AddMember("b1");
				data.AddMember("a");
				root.DocumentMemo = "memo";
				double progress = 0;
				data.RootSerializer.Container.SaveProgress += (s, e) => progress = e.PercentComplete;
				root.Save(path);

				BCRootBase loaded = management.LoadDocument(path, null, false);
				BCExplorerBase[] children = loaded.LoadChildren();
				Assert.Equal(100, progress);
				Assert.IsType<RootBC>(loaded);
				Assert.True(loaded.IsReadOnly);
				Assert.Equal("memo", loaded.DocumentMemo);
				Assert.Equal(new[] { "a", "b" }, children.Select(c => c.Name));
				Assert.Equal("b1", children[1].LoadChildren().Single().Name);
				Assert.Null(children[0].LoadChildren());
				Assert.Equal("b", ((IMember)loaded.GetObjectByID(children[1].ID)).Name);
				Assert.Same(loaded.Data, children[0].ParentData);
				Assert.Equal(management.GetCurrentDocumentFormat(), management.GetDocumentFormat(path));
				Assert.True(((VirtualDSEmpty)new BCEmpty("empty").Data).IsValid);
			});
		}

		[Fact]
		public void OpeningOrCreatingADocumentIsRefusedByTheLicenceAndLogged()
		{
			WithServices(folder =>
			{
				CDataAccessServiceProvider data = CDataAccessServiceProvider.Instance;
				FileInfo document = WriteDocument(folder, "refused.a23", "2.0", "");

				data.OpenDocument(document, null, false);
				data.NewDocument(new FileInfo(Path.Combine(folder, "new", "refused.a23")), null, null);

				Assert.False(data.IsLoaded);
				Assert.False(StateValue<DataAccess_DocumentLoaded>());
				Assert.False(Directory.Exists(Path.Combine(folder, "new")));
				Assert.Contains("No licence is available for 'ELDENIA.Sample'", File.ReadAllText(ApplicationLogDiagnosticService.ApplicationLogPath));
			});
		}

		[Fact]
		public void MissingFilesUnknownExtensionsAndNewerFormatsAreNotOpened()
		{
			WithServices(folder =>
			{
				CDataAccessServiceProvider data = CDataAccessServiceProvider.Instance;
				FileInfo newer = WriteDocument(folder, "newer.a23", "3.0", "");
				FileInfo unknown = WriteDocument(folder, "unknown.xyz", "2.0", "");

				string missing = Path.Combine(folder, "missing.a23");
				Assert.Contains("The document \"" + missing + "\" cannot be opened: it does not exist.",
					UiTestHelper.RunClosingBoxes(() => data.OpenDocument(new FileInfo(missing), null, false)));
				Assert.Contains("The document \"" + unknown.FullName + "\" is of no registered document type.",
					UiTestHelper.RunClosingBoxes(() => data.OpenDocument(unknown, null, false)));
				Assert.False(OpenBehindLicenceCheck(data.DocumentPort, newer));

				Assert.False(data.IsLoaded);
			});
		}

		[Fact]
		public void NewSaveSaveAsCloseAndOpenBehindTheLicenceCheck()
		{
			WithServices(folder =>
			{
				DocumentDataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;
				FileInfo created = new FileInfo(Path.Combine(folder, "created.a23"));
				string copy = Path.Combine(folder, "copy.a23");
				UseManagement(port, created);
				if ((bool)Call(port, "CreateDocumentData", created, null, null))
					Call(port, "AfterNewDocument");

				Assert.True(StateValue<DataAccess_DocumentLoaded>() && StateValue<DataAccess_DocumentOpened>());
				Assert.Equal(EditMode.ReadWrite, port.DocumentEditMode);
				Assert.Equal("created.a23", port.DocumentName);
				SaveAsDialog saveAs = SaveAsDialog.GetInstance("DASaveAs");
				Assert.True((bool)Call(saveAs, "BeforeShowDialog"));
				Assert.Equal("Sample Document (*.A23)|*.A23", saveAs.FileFilter.ToString());
				((RootMember)port.DocumentRoot.Data).AddMember("saved");
				port.SaveDocument();
				port.SaveDocumentAs(Path.Combine(folder, "no folder", "lost.a23"));
				Assert.Equal(created.FullName, port.DocumentFullName);
				port.SaveDocumentAs(copy);
				Assert.Equal(copy, port.DocumentFullName);
				Assert.True(port.CloseDocument());

				Assert.False(port.IsLoaded || StateValue<DataAccess_DocumentLoaded>() || StateValue<DataAccess_DocumentOpened>());
				File.SetAttributes(copy, FileAttributes.ReadOnly);
				Assert.True(OpenBehindLicenceCheck(port, new FileInfo(copy)));
				Assert.Equal("saved", port.DocumentRoot.LoadChildren().Single().Name);
				Assert.Equal(EditMode.ReadOnly, port.DocumentEditMode);
				Assert.Equal("saved", DocumentManagementBase.FromFileName(created.FullName).LoadDocument(created.FullName, null, false).LoadChildren().Single().Name);
				port.CloseDocument();
				File.SetAttributes(copy, FileAttributes.Normal);
			});
		}

		[Fact]
		public void ItemEditorOfAReadOnlyDocumentDoesNotLetTheNotesChange()
		{
			WithServices(folder =>
			{
				DocumentDataAccessPort port = CDataAccessServiceProvider.Instance.DocumentPort;
				FileInfo document = WriteDocument(folder, "read-only.a23", "2.0", "<member id='item' notes='kept'/>");
				File.SetAttributes(document.FullName, FileAttributes.ReadOnly);
				Assert.True(OpenBehindLicenceCheck(port, document));

				EditorWindow editor = EditorWindowsServiceProvider.Instance.OpenEditor(port.DocumentRoot.LoadChildren().Single());
				Assert.EndsWith("(Read-only)", editor.Text);
				Assert.True(editor.Controls.OfType<TextBox>().Single().ReadOnly);
			});
		}

		[Fact]
		public void NativeDocumentIsPairedWithTheSolutionOfItsFolder()
		{
			WithServices(folder =>
			{
				CDataAccessServiceProvider data = CDataAccessServiceProvider.Instance;
				IntegrationDataAccessPort solutionPort = data.IntegrationPort;
				FileInfo native = WriteDocument(folder, "native.a23", "2.0", "");
				FileInfo solution = DocumentDataAccessPort.CreateIntegrationDocument(native);

				Assert.Equal("Solution_01.sol", solution.Name);
				Assert.True(OpenBehindLicenceCheck(solutionPort, solution));
				Assert.True(solutionPort.DocumentRoot.IsReadOnly);
				solutionPort.BeginUpdate();
				solutionPort.IntegrationManagement.InsertNativeDocument("Sample", native.Name, "Native");
				solutionPort.EndUpdate();
				solutionPort.BeginUpdate();
				solutionPort.CancelUpdate();

				Assert.False(solutionPort.IsUpdating);
				UseManagement(data.DocumentPort, native);
				Assert.True((bool)Call(data.DocumentPort, "OpenIntegrationDocument", native, null, false));
				Assert.True(solutionPort.IsLoaded);
				BCDocumentBase listed = solutionPort.IntegrationManagement.GetNativeDocuments(solutionPort.DocumentRoot, "Sample").Single();
				Assert.Equal(BusinessClassStatus.Valid, listed.Status);
				Assert.Single(data.DocumentPort.DocumentManagement.GetPackageFolderChildren(solutionPort.DocumentRoot));
				DocumentManagementBase.UpdateDocumentID(native.FullName);
				Assert.Equal(BusinessClassStatus.InvalidIdentity, listed.Status);
				native.Delete();
				Assert.Equal(BusinessClassStatus.InvalidDocumentReference, listed.Status);
				Assert.Equal(CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.MissingDocument"), listed.PrefixIconToolTip);
				Assert.Equal(CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.MissingObjectRef"), new SampleDocumentBC(new DocumentMemberInfo(null, native)).PrefixIconToolTip);
				solutionPort.CloseDocument();
				Assert.False(solutionPort.IsLoaded);
			});
		}

		[Fact]
		public void FileCloseSolutionClosesASolutionOpenedAlone()
		{
			WithServices(folder =>
			{
				IntegrationDataAccessPort solutionPort = CDataAccessServiceProvider.Instance.IntegrationPort;
				Assert.True(OpenBehindLicenceCheck(solutionPort, DocumentDataAccessPort.CreateIntegrationDocument(WriteDocument(folder, "native.a23", "2.0", ""))));
				MenuItemEx closeSolution = MenuServiceProvider.Instance.CloneMainMenuItem("File/CloseSolution");
				Assert.True(closeSolution.Visible && closeSolution.Enabled);

				closeSolution.PerformClick();
				Assert.False(solutionPort.IsLoaded);
				Assert.False(MenuServiceProvider.Instance.CloneMainMenuItem("File/CloseSolution").Enabled);
			});
		}

		[Fact]
		public void ConvertUpgradesAnOlderDocumentKeepsABackupAndEndsTheRun()
		{
			WithServices(folder =>
			{
				FileInfo old = WriteDocument(folder, "old.a23", "1.0", "<memo>old notes</memo>");
				ApplicationCommands commands = new ApplicationCommands(new[] { "/convert", old.FullName, "/silent" });

				Assert.Throws<StopManagerExecutionException>(() => commands.ExecuteServiceCommands());

				BCRootBase converted = DocumentManagementBase.FromFileName(old.FullName).LoadDocument(old.FullName, null, false);
				Assert.Equal("old notes", converted.DocumentMemo);
				Assert.Equal(new DocumentFormat("2.0"), DocumentManagementBase.FromFileName(old.FullName).GetDocumentFormat(old.FullName));
				Assert.True(File.Exists(old.FullName + ".1.0"));
			});
		}

		[Fact]
		public void ConvertingADocumentOfTheCurrentFormatSaysThereIsNoNeed()
		{
			WorkspaceTests.WithManager(new string[0], manager =>
			{
				FileInfo current = WriteDocument(Environment.GetEnvironmentVariable("HOME"), "current.a23", "2.0", "");
				ApplicationCommands commands = new ApplicationCommands(new[] { "/convert", current.FullName });

				Assert.Equal(new[] { "The document data are stored in the latest format. There is no need for conversion." },
					WorkspaceTests.Messages(() => Assert.Throws<StopManagerExecutionException>(() => commands.ExecuteServiceCommands())));
			});
		}

		[Fact]
		public void FileFiltersListTheDocumentTypesAndValidationNamesTheFault()
		{
			WithServices(folder =>
			{
				FileFilter filter = CommonDialogEx.GenerateFilter(DocumentExtensionCategory.Native, DocumentExtensionCategory.Integration);
				FileFilter samples = new FileFilter();
				samples.AddPackageCategoriesFilterLines(new[] { "Sample" });
				FileInfo existing = WriteDocument(folder, "existing.a23", "2.0", "");
				string message;

				Assert.Equal("All documents (*.A23;*.SOL)|*.A23;*.SOL|Sample Document (*.A23)|*.A23|Solution (*.SOL)|*.SOL", filter.ToString());
				Assert.Equal("Sample Document (*.A23)|*.A23", samples.ToString());
				FilterExtensions extensions = new FilterExtensions();
				extensions.Add("a23");
				extensions.Add("*.A23");
				Assert.Equal(1, extensions.Count);
				Assert.False(OpenFileDialogEx.ValidateFilePath(Path.Combine(folder, "bad?.a23"), filter, out message));
				Assert.Contains("not allowed", message);
				Assert.False(OpenFileDialogEx.ValidateFilePath(Path.Combine(folder, "x.txt"), filter, out message));
				Assert.Contains("\"TXT\"", message);
				Assert.False(OpenFileDialogEx.ValidateFilePath(Path.Combine(folder, "missing.a23"), filter, out message));
				Assert.Contains("does not exist", message);
				Assert.True(OpenFileDialogEx.ValidateFilePath(existing.FullName, filter, out message));
				Assert.False(SaveFileDialogEx.ValidateFilePath(existing.FullName, filter, out message));
				Assert.Contains("already exists", message);
				Assert.True(DocumentManagementBase.FromFileExtension("a23").DocumentExtensions.Contains("a23"));
				System.Xml.XmlDocument lower = new System.Xml.XmlDocument();
				lower.LoadXml("<package id='P'><m><m><e><documentExtension fileExtension='a23' name='Lower' documentCategory='Native'/></e></m></m></package>");
				Assert.Equal("Lower", new DocumentExtensionsCollection(new[] { new CRegistryNode(lower.SelectSingleNode("//documentExtension")) }, null)["a23"].DocumentTypeName);

				// a registration run reads no registry, so its document managements know no extensions
				new ApplicationCommands(new[] { "/register" });
				Assert.Equal(0, DocumentManagementBase.FromFileExtension("a23").DocumentExtensions.Count);
				new ApplicationCommands(new string[0]);
			});
		}

		[Fact]
		public void NewDialogListsTheDocumentTypesAndNamesTheNewDocument()
		{
			WithServices(folder =>
			{
				NewDialog dialog = (NewDialog)ApplicationServiceProvider.Instance.GetDialog("File/New");
				DocumentItem item = null;
				string[] types = null;
				dialog.Shown += delegate
				{
					types = dialog.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
					dialog.ebName.Text = "First";
					item = dialog.Document;
					item.Location = folder;
					dialog.btnOK.PerformClick();
				};

				dialog.ShowDocumentDialog(null);

				Assert.Equal(new[] { "Sample Document", "Solution" }, types);
				// the option "Create folder for new project" is off
				Assert.Equal(Path.Combine(folder, "First.a23"), item.GetDocumentFullName());
				Assert.False(CDataAccessServiceProvider.Instance.IsLoaded);
			});
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	public class RegistryAndSettingsTests
	{
		/// <summary>
		/// Builds a Registry from an inline XML string, so a test can query a hand-written package
		/// tree instead of the program's registry.
		/// </summary>
		class XmlRegistry : Registry
		{
			public XmlRegistry(string xml)
				: base(Document(xml))
			{
			}

			static XmlDocument Document(string xml)
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(xml);
				return document;
			}
		}

		static readonly Assembly Program = typeof(CServiceManager).Assembly;

		/// <summary>
		/// Runs the action with the Application package's services started, as the program starts them.
		/// </summary>
		static void WithManager(Action<CServiceManager> action)
		{
			// Parsing an empty command line resets the static switches, so a /debug or /silent
			// left by an earlier test does not change which services start.
			new ApplicationCommands(new string[0]);
			CServiceManager manager = null;
			// Message boxes shown during the start are closed so the test cannot hang on one.
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				action(manager);
			}
			finally
			{
				// Shutdown can show boxes too, so it is wrapped the same way.
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
		}

		[Fact]
		public void RegistryAnswersTheCallersQueries()
		{
			Registry registry = new CRegistryServiceProvider();

			CRegistryNode package = registry.SelectSingleNode("//package[@id='Application']");
			Assert.Equal(".", package.Attributes["defaultPath"]);
			Assert.Null(package.Attributes["assembly"]);
			// The package's parent is applicationPackages, and that root has no parent node: the
			// XML document itself is never exposed.
			Assert.Null(package.ParentNode.ParentNode);
			// No match gives null for a single node but an empty list, not null, for many.
			Assert.Null(registry.SelectSingleNode("//package[@id='Nothing']"));
			Assert.Empty(registry.SelectNodes("//package[@id='Nothing']/resources/textResource"));
			Assert.All(registry.SelectNodes("//package[@id!='Application']"), p => Assert.NotEqual("Application", p.Attributes["id"]));
			CRegistryNode text = package.SelectNodes("resources/textResource").Single();
			Assert.Equal("textResource", text.Name);
			Assert.Equal("Application", text.ParentNode.ParentNode.Attributes["id"]);

			XmlRegistry toolbars = new XmlRegistry("<applicationPackages><package id='Application'/><package id='Doc'><toolbar contextID='_PACKAGE'>"
				+ "<toolbarItem reference='File/Save' order='2'><trigger>DataAccess_Dirty</trigger><trigger>DataAccess_Saving</trigger></toolbarItem>"
				+ "</toolbar></package></applicationPackages>");
			CRegistryNode toolbar = toolbars.SelectNodes("//package[@id!='Application']/toolbar[@contextID='_PACKAGE']").Single();
			Assert.Equal("Doc", toolbar.ParentNode.Attributes["id"]);
			CRegistryNode item = toolbar.SelectNodes("toolbarItem").Single();
			// Gives the text of every child with that name in document order, and an empty list
			// when there is none.
			Assert.Equal(new[] { "DataAccess_Dirty", "DataAccess_Saving" }, item.GetChildrenListValues("trigger"));
			Assert.Empty(item.GetChildrenListValues("nothing"));
		}

		[Fact]
		public void EveryDeclaredItemIsRegisteredAsItsReaderReadsIt()
		{
			Registry registry = new CRegistryServiceProvider();
			const string app = "//package[@id='Application']";

			CRegistryNode options = registry.SelectSingleNode(app + "/mainMenu/menuItem[@id='Tools']/menuItem[@id='Options']");
			Assert.Equal("&Options...", options.Attributes["defaultLabel"]);
			// Attributes come back as the raw strings, so mergeOrder is "100000" and not a number.
			Assert.Equal("100000", options.Attributes["mergeOrder"]);
			Assert.Equal("ServiceProvider", options.Attributes["actionType"]);
			Assert.Equal("ShowOptions", options.Attributes["actionMember"]);
			Assert.Equal(typeof(CUserPreferencesService).FullName, options.Attributes["actionClass"]);
			Assert.Null(options.Attributes["shortcut"]);
			Assert.Equal("CtrlS", registry.SelectSingleNode(app + "/mainMenu/menuItem[@id='File']/menuItem[@id='Save']").Attributes["shortcut"]);
			CRegistryNode window = registry.SelectSingleNode(app + "/mainMenu/menuItem[@id='Window']");
			Assert.Equal("ItemList", window.Attributes["itemType"]);
			Assert.Equal("&Window", window.Attributes["defaultLabel"]);
			Assert.Equal("7999", window.SelectNodes("menuItem[@itemType='Separator']").Single().Attributes["mergeOrder"]);
			// Finds any menu item whose id repeats an earlier sibling's. There must be none,
			// because items are addressed by their id path and a duplicate would hide the second
			// one.
			Assert.Empty(registry.SelectNodes("//menuItem[@id = preceding-sibling::menuItem/@id]"));

			CRegistryNode topic = registry.SelectSingleNode("//package/options/optionTopic[@id='Environment/Settings']");
			Assert.Equal(typeof(GeneralPanel), ReflectionHelper.GetTypeFromAssembly(topic.Attributes["assembly"], topic.Attributes["class"]));
			Assert.True(ToolWindows.ToolWrapper.FromRegistryNode(registry.SelectSingleNode(app + "/toolWindows/toolWindow[@id='StateViewer']")).Debug);
			Assert.Equal("ELDENIA.ADK.UI.VirtualDataClasses.VDCStartUpScreenObject", EditorWrapper.FromRegistryNode(registry.SelectSingleNode("//editorWindows/editorWindow[@id='StartUpScreen']")).DataClass);
			Assert.Equal(typeof(StateBooleanEditor).FullName, registry.SelectSingleNode("//applicationPackages/package/states/state[@id='DataAccess_Dirty']").Attributes["customEditorClass"]);
			Assert.Null(registry.SelectSingleNode("//states/state[@id='DataAccess_DocumentLoaded']"));

			// Every window, macro or option attribute in the program must have a registry entry
			// whose assembly and class resolve back to the same type, so the attributes and the
			// registry cannot drift apart.
			foreach (Type type in Program.GetTypes())
			{
				foreach (object a in type.GetCustomAttributes(false))
				{
					// Tool windows are looked up under the Application package only; editors,
					// macros and option topics anywhere.
					string xpath = a is ToolWndAttribute ? app + "//toolWindow[@id='" + ((ToolWndAttribute)a).ID + "']"
						: a is EditorWndAttribute ? "//editorWindow[@id='" + ((EditorWndAttribute)a).EditorId + "']"
						: a is MacroCommandAttribute ? "//macroCommand[@id='" + ((MacroCommandAttribute)a).TagName + "']"
						: a is OptionTopicAttribute ? "//optionTopic[@id='" + ((OptionTopicAttribute)a).ID + "']"
						: null;
					if (xpath != null)
						Assert.Equal(type, ReflectionHelper.GetTypeFromAssembly(registry.SelectSingleNode(xpath).Attributes["assembly"], registry.SelectSingleNode(xpath).Attributes["class"]));
				}
				// DeclaredOnly keeps an inherited menu method from being checked again for every
				// subclass.
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					foreach (object a in method.GetCustomAttributes(false))
					{
						string path = a is MenuItemServiceProviderMethodAttribute ? ((MenuItemServiceProviderMethodAttribute)a).Path
							: a is MenuItemListAttribute ? ((MenuItemListAttribute)a).ParentPath : null;
						// A path such as "File/Save" becomes
						// menuItem[@id='File']/menuItem[@id='Save'], and that item's actionMember
						// must be the method's name.
						if (path != null)
							Assert.Equal(method.Name, registry.SelectSingleNode(app + "/mainMenu/menuItem[@id='" + path.Replace("/", "']/menuItem[@id='") + "']").Attributes["actionMember"]);
					}
			}
		}

		[Fact]
		public void ResourcesComeFromTheApplicationStringTable()
		{
			string table = ResourceHelper.SearchAssemblyResourceFile(Program, "ApplicationCoreResources");
			Assert.Equal("ELDENIA.Arena.UI.Localization.ApplicationResources.TextResources.ApplicationCoreResources", table);
			// Searching without a table name finds the same table.
			Assert.Equal(table, ResourceHelper.SearchAssemblyResourceFile(Program));
			Assert.Null(ResourceHelper.SearchAssemblyResourceFile(Program, "NoSuchTable"));
			Assert.Equal("Cancel", ResourceReader.GetResourceString(table, Program, "General.Cancel"));
			// A missing key comes back as the key itself here, whereas
			// ApplicationResources.GetString below gives null.
			Assert.Equal("No.Such.Key", ResourceReader.GetResourceString(table, Program, "No.Such.Key"));
			Assert.NotNull(ResourceHelper.GetManifestResourceStream(Program, "LocalSettingsTemplate.xml"));
			Assert.Null(ResourceHelper.GetManifestResourceStream(Program, "Nothing.xml"));

			WithManager(manager =>
			{
				Assert.Same(Program, manager.ApplicationResourceAssembly);
				Assert.Equal("OK", manager.ApplicationResourceReader.GetString("", "General.Ok"));
				Assert.Equal("No.Such.Key", manager.ApplicationResourceReader.GetString("", "No.Such.Key"));
				ResourcesServiceProvider resources = ResourcesServiceProvider.Instance;
				Assert.Equal("Recent Files", resources.ApplicationResourcesString("General.RecentFiles"));
				Assert.Null(resources.ApplicationResources.GetString("No.Such.Key"));
				// The Application package's text resources are the same object as
				// ApplicationResources; an unknown package gives null.
				Assert.Same(resources.ApplicationResources, resources.LoadPackageTextResources("Application"));
				Assert.Null(resources.LoadPackageTextResources("Nothing"));
			});
		}

		[Fact]
		public void LocalSettingsRoundTripReloadAndReset()
		{
			// a package whose template resource begins with an XML declaration
			string fragment = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Registry", "DeclaredTemplate.registry.xml");
			// The fragment has to be in the Registry folder before the manager starts so that the
			// registry loads it. The finally block deletes it so later tests do not see the extra
			// package.
			File.WriteAllText(fragment, "<applicationPackages><package id='DeclaredTemplate'><resources>"
				+ "<localSettingsTemplate assembly='ELDENIA.ADK.UI.Tests' name='DeclaredTemplate.xml'/></resources></package></applicationPackages>");
			try
			{
				WithManager(manager =>
				{
					LocalSettingsServiceProvider settings = LocalSettingsServiceProvider.Instance;
					string file = Path.Combine(ELDENIA.ADKSetup.ApplicationDataFolder, "LocalSettings.xml");
					int resets = 0;
					settings.LocalSettingsReset += delegate { resets++; };
					// Resetting first rebuilds the file from the templates and raises
					// LocalSettingsReset once.
					settings.ResetLocalSettings();
					Assert.Equal(1, resets);
					XmlDocument saved = new XmlDocument();
					saved.Load(file);
					// The file holds one package element per registry package, in registry order.
					Assert.Equal(CRegistryServiceProvider.Instance.SelectNodes("//package").Select(p => p.Attributes["id"]),
						saved.SelectNodes("/localSettings/package/@id").Cast<XmlNode>().Select(a => a.Value));
					Assert.NotNull(saved.SelectSingleNode("/localSettings/package[@id='Application']/options"));
					Assert.NotNull(saved.SelectSingleNode("/localSettings/package[@id='DeclaredTemplate']/options"));

					// A setting that was never set reads as an empty string, not null.
					Assert.Equal("", settings.GetLocalSettingsXml("Application", "testSetting"));
					settings.SetLocalSettingsXml("Application", "testSetting", "<a x=\"1\" />");
					Assert.Equal("<a x=\"1\" />", settings.GetLocalSettingsXml("Application", "testSetting"));
					// Setting a value writes the file at once.
					Assert.Contains("<a x=\"1\" />", File.ReadAllText(file));

					// Another instance (another run of the program) sees the value and its change is read back here.
					LocalSettingsServiceProvider other = new LocalSettingsServiceProvider();
					Assert.Equal("<a x=\"1\" />", other.GetLocalSettingsXml("Application", "testSetting"));
					other.SetLocalSettingsXml("Application", "testSetting", "<b />");
					((IDisposable)other).Dispose();
					Assert.Equal("<b />", settings.GetLocalSettingsXml("Application", "testSetting"));

					settings.ResetLocalSettings();
					Assert.Equal(2, resets);
					// A reset drops values that were set earlier.
					Assert.Equal("", settings.GetLocalSettingsXml("Application", "testSetting"));

					// A damaged file is rebuilt.
					File.WriteAllText(file, "not xml");
					other = new LocalSettingsServiceProvider();
					Assert.Equal("", other.GetLocalSettingsXml("Application", "options"));
					((IDisposable)other).Dispose();
					// Load throws on a file that is not well-formed XML, so reaching the end
					// proves the file was rebuilt.
					new XmlDocument().Load(file);
				});
			}
			finally
			{
				File.Delete(fragment);
			}
		}

		[Fact]
		public void PreferencesHaveTheirPanelsDefaultsAndKeepStoredValuesAcrossARestart()
		{
			const string key = "Environment/Settings/ShowStatusBar";
			WithManager(manager =>
			{
				// Starting from a reset keeps values stored by earlier tests from hiding the
				// defaults.
				LocalSettingsServiceProvider.Instance.ResetLocalSettings();
				CUserPreferencesService preferences = CUserPreferencesService.Instance;
				List<string> groups = new List<string>();
				preferences.OptionItemsGroupUpdated += (s, e) => groups.Add(e.OptionItemsGroup);

				// GetOptionItem returns object, so the expected defaults (true, 5) are compared as
				// boxed values.
				Assert.Equal(true, preferences.GetOptionItem(key));
				Assert.Equal(5, preferences.GetOptionItem("Environment/Settings/RecentDocumentsListDepth"));
				preferences.SetOptionItem(key, false);
				preferences.SetOptionItem("Environment/Settings/LastLoadedDocumentPath", "/tmp/a.doc");
				// Each set raises OptionItemsGroupUpdated once with the item's group:
				// "Environment/Settings/ShowStatusBar" gives "Environment/Settings".
				Assert.Equal(new[] { "Environment/Settings", "Environment/Settings" }, groups);
				Assert.Equal(false, preferences.GetOptionItem(key));
				Assert.Contains("ShowStatusBar", LocalSettingsServiceProvider.Instance.GetLocalSettingsXml("Application", "options"));

				// Assert.Throws matches the exact type, so unknown items must throw a plain
				// Exception and not a subclass.
				Assert.Throws<Exception>(() => preferences.GetOptionItem("No/Such/Item"));
				Assert.Throws<Exception>(() => preferences.SetOptionItem("Environment/Settings/NoSuchItem", 1));
				UiTestHelper.RunClosingBoxes(() => Assert.Null(preferences.GetOptionItem(null)));
			});
			// A second manager stands for a restart; the stored values must come back from the
			// settings file.
			WithManager(manager =>
			{
				CUserPreferencesService preferences = CUserPreferencesService.Instance;
				Assert.Equal(false, preferences.GetOptionItem(key));
				Assert.Equal("/tmp/a.doc", preferences.GetOptionItem("Environment/Settings/LastLoadedDocumentPath"));
				List<string> groups = new List<string>();
				preferences.OptionItemsGroupUpdated += (s, e) => groups.Add(e.OptionItemsGroup);

				// A reset raises updates for every group, including Environment/Support, which
				// nothing here set.
				LocalSettingsServiceProvider.Instance.ResetLocalSettings();
				Assert.Equal(true, preferences.GetOptionItem(key));
				Assert.Contains("Environment/Settings", groups);
				Assert.Contains("Environment/Support", groups);
			});
		}
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Design;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	/// <summary>
	/// Record tags each call with the id of the thread that ran it, so a test can tell where a
	/// server call was carried out.
	/// </summary>
	[ServiceProvider(ServiceStartup.Initialize)]
	public class ProbeService
	{
		public readonly List<string> Calls = new List<string>();

		public void Record(string text)
		{
			Calls.Add(text + "@" + Environment.CurrentManagedThreadId);
		}
	}

	public class DebugToolsTests
	{
		/// <summary>
		/// Starts the program's services with the command line; the manager is disposed after the test.
		/// </summary>
		private static void WithManager(string[] args, Action<CServiceManager, List<string>> test)
		{
			// Only constructed; the instance is not kept. The manager created next is expected to
			// see these arguments.
			new ApplicationCommands(args);
			CServiceManager manager = null;
			// The lines returned here hold what was reported during the start, and the tests check
			// them.
			List<string> traced = UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				test(manager, traced);
			}
			finally
			{
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
			// No form may stay visible or modal after disposal, or the next test would start with
			// it open.
			Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Modal || f.Visible);
		}

		/// <summary>
		/// Runs the action; each modal dialog it opens is read by <paramref name="read"/>, then closed.
		/// </summary>
		private static List<string> ReadDialogs(Action action, Func<Form, string> read)
		{
			List<string> seen = new List<string>();
			// A Windows Forms timer ticks on this thread, inside the modal loop the action enters.
			// That lets it close the dialog so the action can return.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
			timer.Tick += delegate
			{
				// ToArray comes first because closing a form changes Application.OpenForms while
				// it is being enumerated.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
				{
					seen.Add(read(form));
					form.Close();
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				// Disposed even on failure, so it cannot close the dialogs of a later test.
				timer.Dispose();
			}
			return seen;
		}

		private static void PressOnMainWindow(CServiceManager manager, Keys keys)
		{
			// OnKeyUp is protected, so it is called through reflection. This feeds the keys to the
			// main window without real input.
			typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager.Parent, new object[] { new KeyEventArgs(keys) });
		}

		[Fact]
		public void ServerCallsRunLaterOnTheUiThreadAndFailuresAreReported()
		{
			WithManager(new string[0], (manager, traced) =>
			{
				// no running object table under Mono: caught where it is registered, the start goes on
				Assert.Contains(traced, line => line.Contains("The automation server is not registered"));
				manager.RegisterServices(typeof(DebugToolsTests).Assembly, "Probe");
				IApplicationServerService server = ApplicationServerServiceProvider.Instance;
				ProbeService probe = (ProbeService)manager.Services[typeof(ProbeService)];

				Thread client = new Thread(() => server.RunServiceMethod("ProbeService", "Record", new object[] { "x" }));
				client.Start();
				client.Join();
				// Nothing has run after Join, so the call is queued. It is carried out only when
				// this thread pumps messages, hence the id of this thread below.
				Assert.Empty(probe.Calls);
				Assert.True(UiTestHelper.PumpUntil(() => probe.Calls.Count == 1));
				Assert.Equal("x@" + Environment.CurrentManagedThreadId, probe.Calls[0]);

				manager.Parent.WindowState = FormWindowState.Minimized;
				// Activate restores the minimized main window only once messages are pumped.
				server.Activate();
				Assert.True(UiTestHelper.PumpUntil(() => manager.Parent.WindowState == FormWindowState.Normal));

				bool done = false;
				List<string> reported = UiTestHelper.RunClosingBoxes(() =>
				{
					// Bad service and method names do not throw here. Their failures are reported
					// while the queue runs and are checked below.
					server.RunServiceMethod("NoSuchService", "Record", null);
					server.RunServiceMethod("ProbeService", "NoSuchMethod", null);
					// Queued last, so once done is set, the two calls before it have been carried
					// out.
					ApplicationServerServiceProvider.Instance.AddTask(() => done = true);
					Assert.True(UiTestHelper.PumpUntil(() => done));
				});
				Assert.Contains(reported, line => line.Contains("There is no service 'NoSuchService'"));
				Assert.Contains(reported, line => line.Contains("MissingMethodException"));
			});
		}

		[Fact]
		public void CtrlAltSShowsTheServicesWithStartupAndState()
		{
			WithManager(new[] { "/debug" }, (manager, traced) =>
			{
				// The overview is expected as one modal dialog holding a single list view. Each
				// row is read as its cells joined by spaces.
				List<string> dialogs = ReadDialogs(() => PressOnMainWindow(manager, Keys.S | Keys.Control | Keys.Alt),
					form => String.Join("\n", form.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>()
						.Select(item => String.Join(" ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)))));

				string overview = Assert.Single(dialogs);
				Assert.Contains("ApplicationServerServiceProvider Application BeforeMain Started", overview);
				Assert.Contains("WatchDogServiceProvider Application OnCreateAppHost Started", overview);
				// There is one row per service wrapper.
				Assert.Equal(manager.ServiceWrappers.Cast<object>().Count(), overview.Split('\n').Length);
			});
		}

		[Fact]
		public void WatchDogKeysOpenTheDebugTools()
		{
			WithManager(new[] { "/debug" }, (manager, traced) =>
			{
				Func<Form[]> shown = () => Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
				// Ctrl+Alt+R toggles a tip window: the first press shows it and the second closes
				// it.
				PressOnMainWindow(manager, Keys.R | Keys.Control | Keys.Alt);
				Form tip = Assert.Single(shown());
				Assert.Contains("Hello world!", tip.Controls.OfType<RichTextBox>().Single().Text);
				PressOnMainWindow(manager, Keys.R | Keys.Control | Keys.Alt);
				Assert.Empty(shown());

				// Ctrl+Alt+T opens a test form that is not modal, since the key press returns
				// while it is shown, so the test closes it by hand.
				PressOnMainWindow(manager, Keys.T | Keys.Control | Keys.Alt);
				Assert.IsType<TestForm>(Assert.Single(shown())).Close();

				// Ctrl+Alt+F opens a modal dialog, and ReadDialogs closes it so the key press
				// returns.
				Assert.Single(ReadDialogs(() => PressOnMainWindow(manager, Keys.F | Keys.Control | Keys.Alt), form => form.Text));
			});
		}

		[Fact]
		public void BuiltTypeHasNormalPropertiesAndIndexer()
		{
			TypeSession session = new TypeBuilderHelper().GetTypeSession("Built");
			session.GenerateCtor();
			FieldBuilder name = session.Builder.DefineField("m_name", typeof(string), FieldAttributes.Public);
			FieldBuilder index = session.Builder.DefineField("m_index", typeof(int), FieldAttributes.Public);
			EmitAccessors(session.GetPropertySession("Name", typeof(string), Property.GetSet), name, null);
			// An Item property with an int parameter is the indexer. Its setter gets the index as
			// argument 1 and the value as argument 2.
			EmitAccessors(session.GetPropertySession("Item", typeof(string), new[] { typeof(int) }, Property.GetSet), name, index);
			Type type = session.CreateType();
			object built = Activator.CreateInstance(type);

			PropertyInfo property = type.GetProperty("Name");
			property.SetValue(built, "a");
			Assert.Equal("a", property.GetValue(built));
			// The helper is expected to name the accessors get_Name and set_Name, as C# does.
			Assert.Equal(new[] { "get_Name", "set_Name" }, new[] { property.GetGetMethod().Name, property.GetSetMethod().Name });
			// Setting Item[3] to "b" stores "b" in m_name and 3 in m_index. The getter ignores the
			// index and returns m_name.
			type.GetProperty("Item").SetValue(built, "b", new object[] { 3 });
			Assert.Equal("b", type.GetProperty("Item").GetValue(built, new object[] { 3 }));
			Assert.Equal(3, type.GetField("m_index").GetValue(built));
		}

		/// <summary>
		/// The getter returns the field; the setter stores the value (last argument) and the index (first argument, if any).
		/// </summary>
		private static void EmitAccessors(PropertySession property, FieldBuilder value, FieldBuilder index)
		{
			ILGenerator get = property.GetPropBuilder.GetILGenerator();
			get.Emit(OpCodes.Ldarg_0);
			get.Emit(OpCodes.Ldfld, value);
			get.Emit(OpCodes.Ret);
			ILGenerator set = property.SetPropBuilder.GetILGenerator();
			set.Emit(OpCodes.Ldarg_0);
			// Argument 0 is the instance. The value is argument 1 of a plain setter but argument 2
			// of an indexer setter, after the index.
			set.Emit(index == null ? OpCodes.Ldarg_1 : OpCodes.Ldarg_2);
			set.Emit(OpCodes.Stfld, value);
			if (index != null)
			{
				set.Emit(OpCodes.Ldarg_0);
				set.Emit(OpCodes.Ldarg_1);
				set.Emit(OpCodes.Stfld, index);
			}
			set.Emit(OpCodes.Ret);
		}

		[Fact]
		public void UtilitiesGiveNamesOfTheLengthAsked_SaveTheAssembly_AndReadTheImageHandle()
		{
			NameGeneratorNamespace generator = new NameGeneratorNamespace();
			// The names must be usable as identifiers: length 8, no leading digit, and no repeats
			// among 200. A 'z' is expected somewhere in the 1600 characters, so the alphabet
			// reaches it.
			string[] names = Enumerable.Range(0, 200).Select(i => generator.GenerateUniqueName(8)).ToArray();
			Assert.All(names, n => Assert.Equal(8, n.Length));
			Assert.All(names, n => Assert.False(Char.IsDigit(n[0])));
			Assert.Equal(names.Length, names.Distinct().Count());
			Assert.Contains('z', String.Concat(names));

			string folder = Path.Combine(Path.GetTempPath(), "adk-utilities-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string current = Environment.CurrentDirectory;
			// The assembly is written to the current directory, which is process-wide. It is
			// pointed at a fresh temp folder and set back in finally.
			Environment.CurrentDirectory = folder;
			try
			{
				GenerateSecurityClass.SecurityClass();
			}
			finally
			{
				Environment.CurrentDirectory = current;
			}
			Assert.True(File.Exists(Path.Combine(folder, "sracka.dll")));
			Directory.Delete(folder, true);

			using (Bitmap bitmap = new Bitmap(2, 2))
				Assert.NotEqual(IntPtr.Zero, new LB(bitmap)._lbHandle);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Diagnostics;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	/// <summary>
	/// A diagnostic service that keeps what it is sent, and the progress label it was initialised under.
	/// </summary>
	public abstract class TestDiagnostics : IDiagnosticService, ILogManager
	{
		public static bool Broken;
		public readonly List<LogItemBase> Items = new List<LogItemBase>();
		public bool Active = true;
		public string ProgressLabel;

		protected TestDiagnostics(ServiceType type, int priority)
		{
			ServiceType = type;
			Priority = priority;
		}

		public ILogManager LogManager { get { return this; } }
		public bool IsActive { get { return Active; } }
		public ServiceType ServiceType { get; private set; }
		public int Priority { get; private set; }
		public bool IsInitialized { get; private set; }

		public virtual bool Initialize()
		{
			ProgressLabel = CProgress.Instance == null ? null : CProgress.Instance.Label;
			return IsInitialized = true;
		}

		public Exception GetError() { return new InvalidOperationException(GetType().Name + " has no log"); }
		public void AddItem(LogItemBase item) { Items.Add(item); }
		public void Clear() { Items.Clear(); }
	}

	[ServiceProvider(ServiceStartup.Auto)]
	public class HighPrimaryLog : TestDiagnostics { public HighPrimaryLog() : base(ServiceType.Primary, 9) { } }

	[ServiceProvider(ServiceStartup.Auto)]
	public class LowPrimaryLog : TestDiagnostics { public LowPrimaryLog() : base(ServiceType.Primary, 5) { } }

	[ServiceProvider(ServiceStartup.Auto)]
	public class SecondaryLog : TestDiagnostics { public SecondaryLog() : base(ServiceType.Secondary, 0) { } }

	/// <summary>
	/// The highest primary, whose initialisation fails while Broken is set.
	/// </summary>
	[ServiceProvider(ServiceStartup.Auto)]
	public class BrokenLog : TestDiagnostics
	{
		public BrokenLog() : base(ServiceType.Primary, 99) { }
		public override bool Initialize() { return !Broken && base.Initialize(); }
	}

	public class DiagnosticsTests
	{
		private static void WithManager(Action<CServiceManager> test)
		{
			new ApplicationCommands(new string[0]);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				test(manager);
			}
			finally
			{
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
		}

		private static string LogText()
		{
			return File.ReadAllText(ApplicationLogDiagnosticService.ApplicationLogPath);
		}

		[Fact]
		public void ItemsGoToTheActivePrimaryOfHighestPriorityElseTheDefaultAndToEverySecondary()
		{
			WithManager(manager =>
			{
				manager.RegisterServices(typeof(DiagnosticsTests).Assembly, "Tests");
				DiagnosticsService diagnostics = DiagnosticsService.Instance;
				TestDiagnostics.Broken = true;
				try
				{
					// What the main window's load runs under the progress label.
					UiTestHelper.RunClosingBoxes(() => typeof(DiagnosticsService).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(diagnostics, null));
				}
				finally
				{
					TestDiagnostics.Broken = false;
				}
				Assert.Null(diagnostics.DiagnosticServices[typeof(BrokenLog)]);
				TestDiagnostics high = (TestDiagnostics)diagnostics.DiagnosticServices[typeof(HighPrimaryLog)];
				TestDiagnostics low = (TestDiagnostics)diagnostics.DiagnosticServices[typeof(LowPrimaryLog)];
				TestDiagnostics secondary = (TestDiagnostics)diagnostics.DiagnosticServices[typeof(SecondaryLog)];
				string id = Guid.NewGuid().ToString();
				DiagnosticLogItem first = new DiagnosticLogItem("first " + id, DiagSeverity.Information, DiagAudience.User);
				DiagnosticLogItem second = new DiagnosticLogItem("second " + id, DiagSeverity.Major, DiagAudience.Security);
				DiagnosticLogItem third = new DiagnosticLogItem("third " + id, DiagSeverity.Data, DiagAudience.Support);
				DiagnosticLogItem fourth = new DiagnosticLogItem("fourth " + id, DiagSeverity.Error, DiagAudience.System);

				diagnostics.LogItem(first);
				high.Active = false;
				diagnostics.LogItem(second);
				low.Active = false;
				diagnostics.LogItems(new[] { third });
				// A default service that failed to initialise has no log manager: the item is dropped, not thrown.
				typeof(ApplicationLogDiagnosticService).GetField("m_lm", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(diagnostics.DefaultService, null);
				diagnostics.LogItem(fourth);
				Assert.True(diagnostics.DefaultService.Initialize());

				Assert.Contains(first, high.Items);
				Assert.DoesNotContain(second, high.Items);
				Assert.Contains(second, low.Items);
				Assert.DoesNotContain(first, low.Items);
				Assert.Equal(new LogItemBase[] { first, second, third, fourth }, secondary.Items.FindAll(i => i.ToString().Contains(id)));
				string log = LogText();
				Assert.Contains("third " + id, log);
				Assert.DoesNotContain("first " + id, log);
				Assert.DoesNotContain("fourth " + id, log);
			});
		}

		[Fact]
		public void ReportedErrorsAndTracedItemsOfEverySeverityReachTheLogFile()
		{
			WithManager(manager =>
			{
				string id = Guid.NewGuid().ToString();
				UiTestHelper.RunClosingBoxes(() => CReports.ReportError(new InvalidOperationException("reported " + id)));
				Trace.WriteLine(new ApplicationException("traced exception " + id));
				Trace.WriteLine(new DiagnosticLogItem("traced item " + id, DiagSeverity.Minor, DiagAudience.User));
				Trace.WriteLine("plain line " + id);
				ILogManager file = DiagnosticsService.Instance.DefaultService.LogManager;
				file.AddItem(new DiagnosticLogItem("debug " + id, DiagSeverity.Debug, DiagAudience.Developer));

				string log = LogText();
				Assert.Contains("[Error] [Exception] System.InvalidOperationException: reported " + id, log);
				Assert.Contains("traced exception " + id, log);
				Assert.Contains("[Minor] [User] traced item " + id, log);
				Assert.Contains("[Debug] [Developer] debug " + id, log);
				Assert.DoesNotContain("plain line " + id, log);

				// Clear empties the file; an item that is no diagnostic item does not pass the filter.
				file.Clear();
				file.AddItem(new LogItemBase());
				Assert.Equal("", LogText());
			});
		}

		[Fact]
		public void LoadedMainWindowReloadsTheDiagnosticServicesUnderTheProgressLabel()
		{
			WithManager(manager =>
			{
				manager.RegisterServices(typeof(DiagnosticsTests).Assembly, "Tests");
				UiTestHelper.RunClosingBoxes(() =>
				{
					manager.Parent.Show();
					try
					{
						Assert.True(UiTestHelper.PumpUntil(() => DiagnosticsService.Instance.DiagnosticServices[typeof(HighPrimaryLog)] != null));
					}
					finally
					{
						manager.Parent.Close();
					}
				});
				TestDiagnostics high = (TestDiagnostics)DiagnosticsService.Instance.DiagnosticServices[typeof(HighPrimaryLog)];
				Assert.Equal(manager.ApplicationResourceReader.GetString("", "DiagnosticService.InitializingIntegrationServices"), high.ProgressLabel);
				Assert.Null(CProgress.Instance);
			});
		}

		[Fact]
		public void ModalProgressRunsTheCallbackBeforeItReturnsAlsoInsideAnOpenWindow()
		{
			WithManager(manager =>
			{
				List<string> order = new List<string>();
				UiTestHelper.RunClosingBoxes(() =>
				{
					CProgress.ShowProgress("Loading", p =>
					{
						order.Add("outer " + p.Label + " " + p.Visible);
						CProgress.ShowLabel("Nested", q => order.Add("inner " + (q == p) + " " + q.Label));
						order.Add("after inner");
					});
					order.Add("returned");
					CProgress.ShowProgress("Saving");
					CProgress.ShowLabel("Converting", p => order.Add("in bar " + p.Label));
					order.Add("returned again");
					CProgress.End();
				});
				Assert.Equal(new[] { "outer Loading True", "inner True Nested", "after inner", "returned", "in bar Converting", "returned again" }, order);
				Assert.Null(CProgress.Instance);
			});
		}

		[Fact]
		public void NonModalBarShowsLabelAndRangeAndDisablesMenusUntilItEnds()
		{
			WithManager(manager => UiTestHelper.RunClosingBoxes(() =>
			{
				CProgress.ShowProgress("Saving");
				CProgress progress = CProgress.Instance;
				try
				{
					Assert.True(progress.Visible);
					Assert.True(Application_DisabledMenuItems.Value.All);
					CProgress.SetMin(10);
					CProgress.SetMax(20);
					CProgress.SetValue(15);
					CProgress.SetLabel("Saving part 2");
					Assert.Equal(Tuple.Create(10, 20, 15, "Saving part 2"), Tuple.Create(progress.ProgressMin, progress.ProgressMax, progress.ProgressValue, progress.Label));
				}
				finally
				{
					CProgress.End();
				}
				Assert.Null(CProgress.Instance);
				Assert.True(progress.IsDisposed);
				Assert.False(Application_DisabledMenuItems.Value.All);

				// A label shown while a label window is open changes that window's label.
				CProgress.ShowLabel("Wait");
				progress = CProgress.Instance;
				CProgress.ShowLabel("Still waiting");
				Assert.Same(progress, CProgress.Instance);
				Assert.Equal("Still waiting", progress.Label);
				CProgress.End();
			}));
		}
	}
}

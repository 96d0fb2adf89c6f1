using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Diagnostics;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	/// <summary>
	/// Throws during start so that the manager's handling of a failed service can be observed.
	/// </summary>
	[ServiceProvider(ServiceStartup.Initialize)]
	public class FailingService
	{
		public FailingService()
		{
			throw new InvalidOperationException("cannot start");
		}
	}

	/// <summary>
	/// Names FailingService as a dependency, so it starts after a service that never comes up.
	/// </summary>
	[ServiceProvider(ServiceStartup.Initialize, "FailingService")]
	public class DependentService
	{
	}

	public class StartTests
	{
		[Fact]
		public void FailingServiceIsReportedOnceAndTheStartGoesOn()
		{
			new ApplicationCommands(new string[0]);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				// Registered under their own "Tests" package, so they start only when that package
				// is initialized.
				manager.RegisterServices(typeof(StartTests).Assembly, "Tests");
				List<string> reported = UiTestHelper.RunClosingBoxes(() => manager.InitializePackageServices("Tests"));

				// The failure is reported, and the dependent service is still created.
				Assert.Contains(reported, line => line.Contains("cannot start"));
				Assert.NotNull(manager.Services[typeof(DependentService)]);
				// Looking up the failed service gives null and shows no further box.
				Assert.Empty(UiTestHelper.RunClosingBoxes(() => Assert.Null(manager.Services["FailingService"])));
			}
			finally
			{
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
		}

		[Fact]
		public void DriversRunInOrderAndStartTheApplicationPackage()
		{
			// The order is fixed: InitializationDriver uses the main window that ParentFormDriver
			// creates.
			Assert.Equal(new[] { typeof(DiagnosticsService), typeof(ParentFormDriver), typeof(InitializationDriver) },
				CServiceManager.DriverTypes(typeof(CServiceManager).Assembly));

			new ApplicationCommands(new string[0]);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				// InitializationDriver found the main window that ParentFormDriver made, and told the application it is loaded.
				Assert.IsType<MDIParent>(manager.Parent);
				Assert.Equal(GeneralProperties.Instance.ProductName, manager.Parent.Text);
				Assert.True(((StateBoolean)CStateServiceProvider.Instance.GetState(typeof(Application_ApplicationLoaded))).Value);
				Assert.True(CServiceManager.IsInitialized);
				// a [Debug] service only with /debug
				Assert.Null(manager.ServiceWrappers[typeof(WatchDogServiceProvider)]);

				// Every dependency must come before its dependent. FindIndex gives -1 for a
				// dependency outside this package, which also passes.
				ServiceWrapper[] order = manager.StartOrder(CServiceManager.DefaultPackage);
				foreach (ServiceWrapper wrapper in order)
					foreach (string dependency in wrapper.Dependencies)
						Assert.True(Array.FindIndex(order, w => w.ServiceType.Name == dependency) < Array.IndexOf(order, wrapper), wrapper.ServiceType.Name + " after " + dependency);
				// Local settings are built per registry package, so the registry has to start
				// first.
				Assert.True(order.Select(w => w.ServiceType.Name).ToList().IndexOf("CRegistryServiceProvider") < order.Select(w => w.ServiceType.Name).ToList().IndexOf("LocalSettingsServiceProvider"));
			}
			finally
			{
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
		}

		[Fact]
		public void CommandLineGivesDocumentSwitchesAndCommandArguments()
		{
			// The document path with a space stays one argument, "/DEBUG" is matched without
			// regard to case, and "/workspace" takes the next argument as its value.
			ApplicationCommands commands = new ApplicationCommands(new[] { "/home/user/My Doc.xdoc", "/DEBUG", "/workspace", "w.wsm", "/nosplash" });

			Assert.Equal("/home/user/My Doc.xdoc", ApplicationCommands.ApplicationOption.Params[0].ParameterValue);
			Assert.False(ApplicationCommands.Debug.IsEmpty);
			Assert.True(ApplicationCommands.Test.IsEmpty);
			Assert.True(ApplicationCommands.Silent.IsEmpty);
			Assert.False(commands.Commands.GetCommandByName("nosplash").IsEmpty);
			Command workspace = commands.Commands.GetCommandByType(typeof(Commands.Workspace));
			Assert.Equal("w.wsm", workspace.Params[0].ParameterValue);
			Assert.True(commands.Commands.GetCommandByName("convert").IsEmpty);
			Assert.False(InvalidPath.Check(ApplicationCommands.ApplicationOption.Params[0].ParameterValue));
		}

		[Fact]
		public void NoDocumentLeavesTheParameterUnspecified()
		{
			new ApplicationCommands(new[] { "/silent" });

			Assert.True(ApplicationCommands.ApplicationOption.IsEmpty);
			// With no document the parameter exists but is not specified.
			Assert.False(ApplicationCommands.ApplicationOption.Params[0].IsSpecified);
			Assert.False(ApplicationCommands.Silent.IsEmpty);
		}

		[Fact]
		public void ConvertRunsWithTheServicesAndStopsTheRun()
		{
			ApplicationCommands commands = new ApplicationCommands(new[] { "/convert", "missing.doc", "/silent" });

			Assert.Equal("missing.doc", ((ConvertCommand)commands.Commands.GetCommandByName("convert")).DocumentName);
			// /convert runs even with a missing document and ends the run by throwing
			// StopManagerExecutionException.
			Assert.Throws<StopManagerExecutionException>(() => commands.ExecuteServiceCommands());
		}

		[Fact]
		public void QueuedTaskRunsLaterOnTheUiThread()
		{
			ApplicationServerServiceProvider server = new ApplicationServerServiceProvider();
			int thread = Environment.CurrentManagedThreadId, ranOn = -1;
			// AddTask does not run the task at once; it runs on this thread once messages are
			// pumped.
			server.AddTask(() => ranOn = Environment.CurrentManagedThreadId);

			Assert.Equal(-1, ranOn);
			Assert.True(UiTestHelper.PumpUntil(() => ranOn != -1));
			Assert.Equal(thread, ranOn);
			server.Dispose();
		}
	}
}

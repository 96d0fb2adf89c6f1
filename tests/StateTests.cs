using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Commands;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	[State]
	public class NumberState : StateObject
	{
		public NumberState(int value) : base(value) { }

		/// <summary>
		/// Value is held as object, so Number casts it back.
		/// </summary>
		public int Number
		{
			get { return (int)Value; }
		}
	}

	[State(typeof(StateBooleanEditor))]
	public class FlagState : StateBoolean
	{
		public FlagState(bool value) : base(value) { }
	}

	/// <summary>
	/// A service whose rules log what they saw: +1 (10), x2 unless 0, which cancels (20), a change that Continue drops (30),
	/// and a post rule (0) that sees the published state.
	/// </summary>
	[ServiceProvider(ServiceStartup.Default)]
	public class StateRuleService
	{
		/// <summary>
		/// Static and shared by all tests; WithStates clears it.
		/// </summary>
		public static readonly List<string> Applied = new List<string>();

		private static int Log(string rule, StateBase state)
		{
			int number = ((NumberState)state).Number;
			Applied.Add(rule + ":" + number);
			return number;
		}

		/// <summary>
		/// Rules are bound by the state's type name. The lower number runs first, and a private
		/// nested class is still found.
		/// </summary>
		[StateRule("NumberState", 20)]
		private class Doubles : StateRuleBase
		{
			public Doubles(string packageId, int priority) : base(packageId, priority) { }

			public override RuleResult Apply(ref StateBase newState)
			{
				int number = Log("20", newState);
				newState = new NumberState(number * 2);
				// Cancel when the incoming number is 0: nothing is published and the later rules
				// do not run.
				return number == 0 ? RuleResult.Cancel : RuleResult.Update;
			}
		}

		[StateRule("NumberState", 10)]
		public class AddsOne : StateRuleBase
		{
			public AddsOne(string packageId, int priority) : base(packageId, priority) { }

			public override RuleResult Apply(ref StateBase newState)
			{
				newState = new NumberState(Log("10", newState) + 1);
				return RuleResult.Update;
			}
		}

		[StateRule("NumberState", 30)]
		private class KeepsTheState : StateRuleBase
		{
			public KeepsTheState(string packageId, int priority) : base(packageId, priority) { }

			public override RuleResult Apply(ref StateBase newState)
			{
				Log("30", newState);
				// Continue discards this replacement, so -99 is never published.
				newState = new NumberState(-99);
				return RuleResult.Continue;
			}
		}

		/// <summary>
		/// A post rule runs after the state is stored, so GetState already returns the new value.
		/// </summary>
		[StatePostRule("NumberState", 0)]
		private class Published : StateRuleBase
		{
			public Published(string packageId, int priority) : base(packageId, priority) { }

			public override RuleResult Apply(ref StateBase newState)
			{
				Log("post stored " + CStateServiceProvider.Instance.GetState<NumberState>().Number, newState);
				return RuleResult.Continue;
			}
		}
	}

	public class StateTests
	{
		/// <summary>
		/// Runs the test on a started service manager whose default package also holds this assembly's services and states.
		/// </summary>
		private static void WithStates(Action<CServiceManager, CStateServiceProvider> test)
		{
			new ApplicationCommands(new string[0]);
			CServiceManager manager = null;
			UiTestHelper.RunClosingBoxes(() => manager = new CServiceManager());
			try
			{
				// Adds this assembly's services to the default package, then loads its states so
				// NumberState, FlagState and the rules exist.
				manager.RegisterServices(typeof(StateTests).Assembly, CServiceManager.DefaultPackage);
				CStateServiceProvider.Instance.LoadPackageStates(CServiceManager.DefaultPackage);
				// Cleared after the start, so rule runs caused by starting are not counted.
				StateRuleService.Applied.Clear();
				test(manager, CStateServiceProvider.Instance);
			}
			finally
			{
				UiTestHelper.RunClosingBoxes(() => manager.Dispose());
			}
		}

		[Fact]
		public void StateSetAtStartIsResetWhenTheMainWindowClosesAndReachesTheSubscribers()
		{
			WithStates((manager, states) =>
			{
				List<bool> seen = new List<bool>();
				StateChangeHandler handler = s => seen.Add(((StateBoolean)s).Value);
				// With true the handler gets the current value at once, which is the first true in
				// seen; closing the window then gives false.
				states.SubscribeState(handler, "Application_ApplicationLoaded", true);

				UiTestHelper.RunClosingBoxes(() =>
				{
					manager.Parent.Show();
					manager.Parent.Close();
				});
				states.UnsubscribeState(handler, typeof(Application_ApplicationLoaded));
				// After unsubscribing, this change is not seen.
				states.SetState(new Application_ApplicationLoaded(true));

				Assert.Equal(new[] { true, false }, seen);
				Assert.Contains("Application_CultureInfo", states.StateListToArray());
				// The state is declared but has no value until it is set.
				Assert.Null(states.GetState("Application_CultureInfo"));
				// For a control value, ToString gives the control's Name.
				Assert.Equal("x", new StateObject(new Label { Name = "x" }).ToString());
			});
		}

		[Fact]
		public void RulesRunInPriorityOrderUpdateOrCancelTheStateAndPostRulesSeeItPublished()
		{
			WithStates((manager, states) =>
			{
				List<int> seen = new List<int>();
				states.SubscribeState<NumberState>(s => seen.Add(((NumberState)s).Number));

				states.SetState(new NumberState(1));
				states.SetState(new NumberState(-1));

				// 1: rule 10 makes 2, rule 20 makes 4 and updates, rule 30 sees 4 and its -99 is
				// dropped, and the post rule sees 4 stored. -1: rule 10 makes 0, rule 20 cancels,
				// so 4 stays and the subscriber saw only 4.
				Assert.Equal(new[] { "10:1", "20:2", "30:4", "post stored 4:4", "10:-1", "20:0" }, StateRuleService.Applied);
				Assert.Equal(new[] { 4 }, seen);
				Assert.Equal(4, states.GetState<NumberState>().Number);
			});
		}

		[Fact]
		public void SuspendedStateIsSetOnResumeAndTheQueueEmptiesOnceAChangeAndItsFollowersAreDone()
		{
			WithStates((manager, states) =>
			{
				List<bool> seen = new List<bool>();
				int emptied = 0;
				// The handler sets another state, a follower change that the queue-empty count
				// must include.
				states.SubscribeState(s => { seen.Add(((StateBoolean)s).Value); states.SetState(new NumberState(0)); }, typeof(FlagState));
				states.StateChangeQueueEmpty += delegate { emptied++; };

				// While suspended, sets are held and GetState stays null. On resume only the last
				// value, false, is applied; a second resume sets nothing more.
				states.SuspendStateChange("FlagState");
				states.SetState(new FlagState(true));
				states.SetState(new FlagState(false));
				Assert.Null(states.GetState("FlagState"));
				states.ResumeStateChange("FlagState");
				states.ResumeStateChange("FlagState");

				Assert.Equal(new[] { false }, seen);
				Assert.False(states.GetState<FlagState>().Value);
				// Queue-empty fires once, after FlagState and the NumberState its subscriber set.
				Assert.Equal(1, emptied);
			});
		}

		[Fact]
		public void UnloadedPackageLosesItsRulesAndStatesAndLoadingItAgainAddsEachRuleOnce()
		{
			WithStates((manager, states) =>
			{
				List<string> events = new List<string>();
				states.BeforeStateListChange += delegate { events.Add("before " + states.StateListToArray().Contains("FlagState")); };
				states.AfterStateListChange += delegate { events.Add("after " + states.StateListToArray().Contains("FlagState")); };

				// Unloading removes the package's states and rules; NumberState can still be set,
				// but 1 is stored unchanged.
				states.UnloadPackageStates(CServiceManager.DefaultPackage);
				Assert.Empty(states.StateListToArray());
				states.SetState(new NumberState(1));
				Assert.Equal(1, states.GetState<NumberState>().Number);
				states.LoadPackageStates(CServiceManager.DefaultPackage);
				// Loading twice must add each rule once: the final set runs every rule a single
				// time.
				states.LoadPackageStates(CServiceManager.DefaultPackage);
				states.SetState(new NumberState(1));

				// Each load or unload raises one before/after pair; the second load finds
				// FlagState already listed.
				Assert.Equal(new[] { "before True", "after False", "before False", "after False", "before False", "after True", "before True", "after True" }, events);
				Assert.Equal(new[] { "10:1", "20:2", "30:4", "post stored 4:4" }, StateRuleService.Applied);
			});
		}

		[Fact]
		public void PackageModesLoadWithTheirDefaultAndTheModeSetInTheEditorIsCurrentAndReachesItsSubscribers()
		{
			WithStates((manager, states) =>
			{
				ModeServiceProvider modes = ModeServiceProvider.Instance;
				Assert.Same(Mode.Empty, modes.CurrentMode);
				// Opening the sample loads its package modes, with DESIGN as the default.
				Assert.True(DocumentTests.OpenSample(""));
				List<string> seen = new List<string>();
				states.SubscribeState(s => seen.Add(((Application_PackageMode)s).Value), typeof(Application_PackageMode));

				Assert.Equal("DESIGN", modes.CurrentMode.Id);
				Assert.False(modes.Modes["REVIEW"].Default);
				using (ModeEditor editor = new ModeEditor(states, states.GetState(typeof(Application_PackageMode))))
				{
					editor.Show();
					ComboBox combo = editor.Controls.OfType<ComboBox>().Single();
					Assert.Equal(ComboBoxStyle.DropDownList, combo.DropDownStyle);
					// The editor lists display names ("Review"), while SetPackageMode takes the id
					// ("REVIEW").
					combo.SelectedIndex = combo.FindStringExact("Review");
					UiTestHelper.RunClosingBoxes(() => editor.Controls.OfType<Button>().Single().PerformClick());
				}
				// Setting the current mode again returns false, and a display name instead of an
				// id throws.
				Assert.False(modes.SetPackageMode("REVIEW"));
				Assert.Throws<Exception>(() => modes.SetPackageMode("Review"));

				Assert.Equal("REVIEW", modes.CurrentMode.Id);
				// Subscribers see only the editor's change.
				Assert.Equal(new[] { "REVIEW" }, seen);
			});
		}

		[Fact]
		public void PackageWithoutModesRunsInTheEmptyModeUntilItIsUnloaded()
		{
			WithStates((manager, states) =>
			{
				ModeServiceProvider modes = ModeServiceProvider.Instance;

				UiTestHelper.RunClosingBoxes(() => modes.LoadModeDefinitions("PackageWithoutModes"));
				Assert.Same(Mode.Empty, modes.CurrentMode);
				// A package without modes leaves Mode.Empty current, and setting it again returns
				// false.
				Assert.False(modes.SetPackageMode(Mode.Empty.Id));
				UiTestHelper.RunClosingBoxes(() => modes.UnloadModeDefinitions("PackageWithoutModes"));

				Assert.Equal(0, modes.Modes.Count);
			});
		}

		[Fact]
		public void StateEditorsPublishTheEditedValue()
		{
			WithStates((manager, states) =>
			{
				// The editors change the thread cultures, so the finally block restores them for
				// later tests.
				CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
				try
				{
					states.SetState(new FlagState(false));
					using (StateBooleanEditor editor = new StateBooleanEditor(states, states.GetState("FlagState")))
					{
						editor.Show();
						editor.Controls.OfType<CheckBox>().Single().Checked = true;
						editor.Controls.OfType<Button>().Single().PerformClick();
					}
					using (UICultureEditor editor = new UICultureEditor(states, null))
					{
						editor.Show();
						ComboBox cultures = editor.Controls.OfType<ComboBox>().Single();
						// A new item selects the listed one because items compare by culture.
						cultures.SelectedItem = new CultureUniqueItem(CultureInfo.GetCultureInfo("cs-CZ"));
						UiTestHelper.RunClosingBoxes(() => editor.Controls.OfType<Button>().Single().PerformClick());
					}

					Assert.True(states.GetState<FlagState>().Value);
					Assert.Equal("cs-CZ", Thread.CurrentThread.CurrentUICulture.Name);
					Assert.Equal("cs-CZ", ((Application_CultureInfo)states.GetState(typeof(Application_CultureInfo))).UICultureInfo.Name);
				}
				finally
				{
					Thread.CurrentThread.CurrentCulture = culture;
					Thread.CurrentThread.CurrentUICulture = uiCulture;
				}
			});
		}
	}
}

using System;
using System.Collections.Generic;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using Xunit;

namespace ELDENIA.ADK.UI.Tests
{
	/// <summary>
	/// Holds one member of each kind the serializer is expected to skip (a constant, a static,
	/// delegates) next to members it must keep.
	/// </summary>
	[Serializable]
	public class SerializedSample
	{
		public const int Limit = 3;
		public static int Shared = 7;
		public string Name;
		public SerializedSample[] Items;
		public DateTime When;
		public double Ratio;
		public EventHandler Changed;
		public Action<int> Callback;
	}

	public class CoreRulesTests
	{
		[Fact]
		public void XmlSerializationSkipsConstantsStaticsAndDelegatesAndNullElements()
		{
			// Callback is set so the test shows a delegate is skipped even when not null. 0.1 +
			// 0.2 is not exactly 0.3 as a double, so only a full-precision write gives Ratio back.
			// The milliseconds of When must also survive.
			SerializedSample sample = new SerializedSample { Name = "a", Items = new[] { null, new SerializedSample { Name = "b" }, null }, Callback = i => { },
				When = new DateTime(2026, 12, 11, 10, 30, 15, 123), Ratio = 0.1 + 0.2 };

			string xml = XmlSerializeHelper.ObjectToXml(sample);
			SerializedSample copy = (SerializedSample)XmlSerializeHelper.XmlToObject(xml);

			Assert.DoesNotContain("Limit", xml);
			Assert.DoesNotContain("Shared", xml);
			Assert.DoesNotContain("Callback", xml);
			Assert.Equal("a", copy.Name);
			Assert.Null(copy.Items[0]);
			Assert.Equal("b", copy.Items[1].Name);
			Assert.Equal(3, copy.Items.Length);
			Assert.Equal(sample.When, copy.When);
			Assert.Equal(sample.Ratio, copy.Ratio);
		}

		[Fact]
		public void ActionHistoryDoesAndUndoesEveryStepAndStopsAtAFailure()
		{
			ActionHistory history = new ActionHistory();
			List<string> log = new List<string>();
			history.DoAction("one", s => { log.Add("do1"); return true; }, s => { log.Add("undo1"); return true; });
			history.DoAction("two", s => { log.Add("do2"); return true; }, s => { log.Add("undo2"); return true; });

			// UndoAll goes from the last action back and DoAll from the first, as the log order
			// shows.
			Assert.True(history.UndoAll());
			Assert.True(history.DoAll());
			// The undo of "three" fails, so Undo returns false and runs no earlier undo: the log
			// still ends with do2.
			history.DoAction("three", s => true, s => false);
			Assert.False(history.Undo());
			Assert.Equal(2, history.LastDoneIndex);
			Assert.Equal(new[] { "do1", "do2", "undo2", "undo1", "do1", "do2" }, log);
		}

		[Fact]
		public void StateIsKeptByClassAndNotifiesSubscribersButTheIgnoredSender()
		{
			CStateServiceProvider states = new CStateServiceProvider();
			List<bool> seen = new List<bool>();
			StateChangeHandler handler = s => seen.Add(((StateBoolean)s).Value);

			states.SubscribeState<Application_ApplicationLoaded>(handler);
			states.SetState(new Application_ApplicationLoaded(true));
			Application_ApplicationLoaded ignored = new Application_ApplicationLoaded(false);
			// handler.Target is the object behind the lambda. Ignoring it keeps this change from
			// the handler, so false is never seen.
			ignored.IgnoreSender(handler.Target);
			states.SetState(ignored);
			states.UnsubscribeState(handler, "Application_ApplicationLoaded");
			states.SetState(new Application_ApplicationLoaded(true));
			// Subscribing with true passes the current state at once. That gives the second true,
			// since the change made while unsubscribed was not seen.
			states.SubscribeState(handler, typeof(Application_ApplicationLoaded), true);

			Assert.Equal(new[] { true, true }, seen);
			Assert.Null(states.GetState("Application_CultureInfo"));
			Assert.True(states.GetState<Application_ApplicationLoaded>().Value);
		}
	}
}

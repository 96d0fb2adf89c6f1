using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ELDENIA.ADK.UI.Tests
{
	/// <summary>
	/// Runs code that may show message boxes: each box is closed as soon as it shows, and what the
	/// reports wrote to the trace is kept, with the text of each box. The user's data folder is a temporary one.
	/// </summary>
	static class UiTestHelper
	{
		/// <summary>
		/// Each test process gets its own HOME and XDG_CONFIG_HOME under the temp folder, keyed by
		/// process id, so settings the program writes never reach the real user profile and two
		/// test runs at once never share a folder.
		/// </summary>
		static UiTestHelper()
		{
			string home = Path.Combine(Path.GetTempPath(), "adk-tests-" + Process.GetCurrentProcess().Id);
			Directory.CreateDirectory(home);
			Environment.SetEnvironmentVariable("HOME", home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
		}

		public static List<string> RunClosingBoxes(Action action)
		{
			List<string> traced = new List<string>();
			TraceListener listener = new Listener(traced);
			// A Windows Forms timer only ticks while a message loop pumps, which includes the loop
			// of a modal box, so it can close boxes that would otherwise block the action.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += delegate
			{
				// Modal progress forms are left open; only other modal forms are closed.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is CProgress)).ToArray())
				{
					// Message boxes keep their text in this private field; any other form is
					// reported by its title.
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					Trace.WriteLine(text == null ? form.Text : text.GetValue(form));
					form.Close();
				}
			};
			Trace.Listeners.Add(listener);
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				// Done even when the action throws, so no later test keeps a live timer or traces
				// into this list.
				timer.Dispose();
				Trace.Listeners.Remove(listener);
			}
			return traced;
		}

		/// <summary>
		/// Pumps the message loop until the condition holds or five seconds pass.
		/// </summary>
		public static bool PumpUntil(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(5);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			// Checked once more so a condition that became true at the deadline still counts.
			return condition();
		}

		class Listener : TraceListener
		{
			private readonly List<string> m_Lines;

			public Listener(List<string> lines)
			{
				m_Lines = lines;
			}

			public override void Write(string message)
			{
				m_Lines.Add(message);
			}

			public override void WriteLine(string message)
			{
				m_Lines.Add(message);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Commands
{
	/// <summary>
	/// The command line: a document path, then switches ("/name" followed by its arguments).
	/// The switches are the [Command] classes and the plain options debug, test, silent, register and nosplash.
	/// </summary>
	public class ApplicationCommands
	{
		private static ApplicationCommands m_Instance;
		private readonly CommandCollection m_Commands = new CommandCollection();
		private readonly Command m_ApplicationOption;

		public ApplicationCommands(string[] args)
		{
			// The static ApplicationOption and switch getters read this instance, so they need an
			// ApplicationCommands to have been constructed.
			m_Instance = this;
			Type[] commandTypes = Assembly.GetExecutingAssembly().GetTypes()
				.Where(t => t.IsSubclassOf(typeof(Command)) && t.IsDefined(typeof(CommandAttribute), false)).ToArray();
			// The first names line up with commandTypes by index, which the command loop below
			// relies on; the switch names come after them.
			string[] names = commandTypes.Select(t => ((CommandAttribute)Attribute.GetCustomAttribute(t, typeof(CommandAttribute))).Name)
				.Concat(SwitchOption.Names).ToArray();

			// The arguments of each switch; those before the first switch are the document's.
			Dictionary<string, List<string>> given = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			List<string> current = new List<string>();
			given[""] = current;
			foreach (string arg in args)
			{
				// Matching ignores case. A bare "/" or a "/word" that names no switch is an
				// argument of the current switch.
				string name = arg.Length > 1 && arg[0] == '/' ? names.FirstOrDefault(n => String.Equals(n, arg.Substring(1), StringComparison.OrdinalIgnoreCase)) : null;
				// A repeated switch starts a new list, which drops its earlier arguments.
				if (name != null)
					given[name] = current = new List<string>();
				else
					current.Add(arg);
			}

			// With no document arguments this is null, so the option is empty.
			m_ApplicationOption = new SwitchOption("", given[""].Count > 0 ? given[""].ToArray() : null);
			// Parameter 0 always exists: it holds an empty array when no document is given.
			m_ApplicationOption.Params.Add(new CommandParameter(0, given[""].ToArray()));
			for (int i = 0; i < commandTypes.Length; i++)
				m_Commands.Add((Command)ReflectionHelper.CreateInstance(commandTypes[i], new object[] { Arguments(given, names[i]) }));
			foreach (string name in SwitchOption.Names)
				m_Commands.Add(new SwitchOption(name, Arguments(given, name)));
		}

		private static string[] Arguments(Dictionary<string, List<string>> given, string name)
		{
			List<string> args;
			// Null for a switch that was not given, which makes its command empty; a switch given
			// without arguments gets an empty array.
			return given.TryGetValue(name, out args) ? args.ToArray() : null;
		}

		public static ApplicationCommands Instance
		{
			get { return m_Instance; }
		}

		public CommandCollection Commands
		{
			get { return m_Commands; }
		}

		/// <summary>
		/// Runs the given command actions that need the services.
		/// </summary>
		public void ExecuteServiceCommands()
		{
			// Actions not named on the command line are empty and are skipped.
			foreach (CommandAction action in m_Commands.OfType<CommandAction>())
				if (!action.IsEmpty && action.ServicesRequired)
					action.Execute();
		}

		/// <summary>
		/// The document named on the command line (parameter 0).
		/// </summary>
		public static Command ApplicationOption
		{
			get { return m_Instance.m_ApplicationOption; }
		}

		public static Command Test
		{
			get { return m_Instance.Commands.GetCommandByName("test"); }
		}

		public static Command Debug
		{
			get { return m_Instance.Commands.GetCommandByName("debug"); }
		}

		public static Command Register
		{
			get { return m_Instance.Commands.GetCommandByName("register"); }
		}

		public static Command Silent
		{
			get { return m_Instance.Commands.GetCommandByName("silent"); }
		}

		/// <summary>
		/// A switch that only sets an option.
		/// </summary>
		private class SwitchOption : CommandOption
		{
			public static readonly string[] Names = { "debug", "test", "silent", "register", "nosplash" };
			private readonly string m_Name;

			public SwitchOption(string name, string[] args)
				: base(args)
			{
				m_Name = name;
			}

			public override string CommandName
			{
				get { return m_Name; }
			}

			public override string CommandDescription
			{
				get { return "/" + m_Name; }
			}
		}
	}

	public class CommandCollection : List<Command>
	{
		public Command GetCommandByName(string name)
		{
			return this.FirstOrDefault(c => String.Equals(c.CommandName, name, StringComparison.OrdinalIgnoreCase));
		}

		public Command GetCommandByType(Type commandType)
		{
			return this.FirstOrDefault(c => c.GetType() == commandType);
		}
	}
}

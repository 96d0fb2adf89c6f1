using System;
using System.Collections;
using ELDENIA.ADK;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandList.
	/// </summary>
	public class MacroCommandsList : MarshalByRefObject
	{
		/// <summary>
		/// Sorted list of macro commands.
		/// </summary>
		protected SortedList m_list;

		/// <summary>
		/// Singleton.
		/// </summary>
		private static MacroCommandsList m_instance;

		/// <summary>
		/// Creates the singleton instance.
		/// </summary>
		static MacroCommandsList()
		{
			// The static constructor builds the singleton on first use of the type. An exception
			// from the registry scan surfaces as TypeInitializationException, and the type then
			// stays unusable.
			m_instance = new MacroCommandsList();
		}

		/// <summary>
		/// Creates the commands list.
		/// </summary>
		protected MacroCommandsList() 
		{
			// SortedList.Add throws on a duplicate key. A registry entry that reuses a built-in
			// id, or another entry's id, therefore aborts construction.
			m_list = new SortedList();
			m_list.Add("macro", typeof(MacroCommandMacro));
			m_list.Add("call", typeof(MacroCommandCall));
			m_list.Add("procedure", typeof(MacroCommandProcedure));
			m_list.Add("check", typeof(MacroCommandCheck));
			m_list.Add("condition", typeof(MacroCommandConditionSection));
			m_list.Add("true", typeof(MacroCommandTrueSection));
			m_list.Add("false", typeof(MacroCommandFalseSection));
			m_list.Add("and", typeof(MacroCommandAnd));
			m_list.Add("or", typeof(MacroCommandOr));
			m_list.Add("not", typeof(MacroCommandNot));
			m_list.Add("var", typeof(MacroCommandVar));
			m_list.Add("value", typeof(MacroCommandValue));
			m_list.Add("equal", typeof(MacroCommandEqual));
			m_list.Add("switch", typeof(MacroCommandSwitch));
			m_list.Add("case", typeof(MacroCommandCase));
			m_list.Add("default", typeof(MacroCommandDefault));
			m_list.Add("break", typeof(MacroCommandBreak));
			m_list.Add("callCase", typeof(MacroCommandCallCase));
			m_list.Add("callDefaultCase", typeof(MacroCommandCallDefaultCase));
			// Registry-defined commands are added after the built-ins, so they extend the list but
			// cannot replace a built-in id.
			foreach(CRegistryNode node in CRegistryServiceProvider.Instance.SelectNodes("//macroCommand"))
			{
				string asmName = node.Attributes["assembly"];
				string clsName = node.Attributes["class"];
				Type type = ReflectionHelper.GetTypeFromAssembly(asmName, clsName);
				m_list.Add(node.Attributes["id"], type);
			}
		}

		/// <summary>
		/// <see cref="System.MarshalByRefObject.InitializeLifetimeService"/>
		/// </summary>
		/// <returns></returns>
		public override object InitializeLifetimeService()
		{
			// A null lease means the remoted singleton never expires while proxies to it exist.
			return null;
		}

		/// <summary>
		/// Singleton instance.
		/// </summary>
		public static MacroCommandsList Instance
		{
			get{ return m_instance; }
		}

		/// <summary>
		/// Gets the list of macro commands with string keys and types as collection items.
		/// </summary>
		public SortedList List
		{
			// This returns the live list, so changes made through it affect every later lookup.
			get{ return m_list; }
		}

		/// <summary>
		/// Gets the type according to specified command id.
		/// </summary>
		/// <param name="cmdID"> ID of the command in list.</param>
		/// <returns> Type that represents command with id cmdID.</returns>
		public Type GetMacroCommandType(string cmdID)
		{
			// An unknown id yields null rather than throwing.
			return m_list[cmdID] as Type;
		}
	}
}

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandSub.
	/// </summary>
	public abstract class MacroCommandSub : MacroCommand
	{
		/// <summary>
		/// Local variables.
		/// </summary>
		protected MacroCommandCollection m_vars;

		/// <summary>
		/// Flag to stop this sub command execution.
		/// </summary>
		protected bool m_stopSubExecution;
        
		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		public MacroCommandSub() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandSub(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}
        
		#region MacroCommand overrides

		/// <summary>
		/// <see cref="MacroCommand.Initialize"/>
		/// </summary>
		protected override void Initialize()
		{
			// Each initialization gets a fresh, empty variable collection.
			base.Initialize();
			m_vars = new MacroCommandCollection();
		}

		/// <summary>
		/// <see cref="MacroCommand.Execute"/>. All variables are cleared before execution!
		/// </summary>
		public override void Execute(MacroCommand caller)
		{
			// Variables are cleared at the start of every run, so values never carry over between
			// executions of the same sub.
			Variables.Clear();
			foreach(MacroCommand cmd in Commands)
			{
				// Nested sub commands such as true or false sections, cases and defaults are
				// skipped here. They run only when a parent command invokes them explicitly.
				if(!(cmd is MacroCommandSub))
				{
					cmd.Execute(this);
					if(StopSubExecution)
					{
						// The flag is reset before leaving the loop, so the next execution starts
						// without a pending stop.
						StopSubExecution = false;
						break;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Sub command variables.
		/// </summary>
		public virtual MacroCommandCollection Variables
		{
		    get{ return m_vars; }
		}

		/// <summary>
		/// Finds the sub command variable by variable name.
		/// </summary>
		/// <param name="name"> Name of the required variable.</param>
		/// <returns> Variable if it has been found. Null otherwise.</returns>
		public MacroCommandVariable FindVariable(string name)
		{
			if(Commands != null)
			{
				// Only this sub's own Variables are searched, not those of enclosing subs. The
				// first variable whose name matches exactly, using case-sensitive ordinal
				// comparison, is returned.
				foreach(MacroCommand cmd in Variables)
				{
					if(cmd is MacroCommandVariable)
					{
						MacroCommandVariable var = cmd as MacroCommandVariable;
						if(var.VarName == name)
						{
							return var;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// If setted this sub command will be stopped!
		/// </summary>
		public bool StopSubExecution
		{
			get{ return m_stopSubExecution; }
			set{ m_stopSubExecution = value; }
		}
	}
}

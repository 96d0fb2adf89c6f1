namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandCall.
	/// </summary>
	public class MacroCommandCall : MacroCommand, IEvaluable
	{
		/// <summary>
		/// Variables attribute name.
		/// </summary>
		protected const string _SUB = "sub";
        
		/// <summary>
		/// Return value if this is sub function.
		/// </summary>
		protected string m_return;

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		public MacroCommandCall() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandCall(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}

		#region MacroCommand overrides
		/// <summary>
		/// <see cref="MacroCommand.CommandID"/>
		/// </summary>
		public override string CommandID
		{
			get
			{
				return "call";
			}
		}

		/// <summary>
		/// <see cref="MacroCommand.Execute"/>
		/// </summary>
		/// <param name="caller"></param>
		public override void Execute(MacroCommand caller)
		{
			// With no sub attribute or no matching function, nothing runs and the previous return
			// value is kept.
			MacroCommandAttr subAttr = Attributes[_SUB];
			if(subAttr != null)
			{
				MacroCommandFunction function = FindFunction(subAttr.Value);
				if(function != null)
				{
					function.Execute(this);
					// A function that isn't IEvaluable leaves a null return value.
					IEvaluable eval = function as IEvaluable;
					if(eval != null)
					{
						m_return = eval.ReturnValue;
					}
					else
					{
						m_return = null;
					}
				}
			}
		}
		#endregion

		#region Local helpers
			/// <summary>
			/// Finds the function command within parent commands.
			/// </summary>
			/// <param name="subId"></param>
			/// <returns></returns>
			protected MacroCommandFunction FindFunction(string subId)
			{
				// Searches the direct children of each ancestor, nearest first, so an inner
				// function hides an outer one of the same name.
				for(MacroCommand scope = Parent; scope != null; scope = scope.Parent)
				foreach(MacroCommand cmd in scope.Commands)
				{
					MacroCommandFunction function = cmd as MacroCommandFunction;
					if(function != null)
					{
						if(function.Name == subId)
						{
							return function;
						}
					}
				}
				return null;
			}
		#endregion

		#region IEvaluable Members

		/// <summary>
		/// <see cref="IEvaluable.ReturnValue"/>
		/// </summary>
		public string ReturnValue
		{
		    get{ return m_return; }
		    // Assignments are ignored; the value comes only from the called function.
		    set{ }
		}
		#endregion

		/// <summary>
		/// Creates the call command for macro with specified name.
		/// </summary>
		/// <param name="name"> Command name to call.</param>
		/// <returns> Macro command call.</returns>
		public static MacroCommandCall Create(string name)
		{
			// For example, Create("init").ToXml() gives <call sub="init"/>.
			return new MacroCommandCall() { Attributes = {  new MacroCommandAttr(MacroCommandCall._SUB, name) } };
		}
	}
}

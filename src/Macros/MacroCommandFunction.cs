using System;
using System.Windows.Forms;

namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandFunction.
	/// </summary>
	public abstract class MacroCommandFunction : MacroCommandSub, IEvaluable
	{
		/// <summary>
		/// Name attribute name.
		/// </summary>
		protected const string _NAME = "name";
        
		/// <summary>
		/// Function return value.
		/// </summary>
		protected string m_return;

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		public MacroCommandFunction() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandFunction(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}

		#region Properties
		/// <summary>
		/// Function name.
		/// </summary>
		public string Name
		{
			// The name comes from the attribute on each read and is not cached. A missing "name"
			// attribute throws here instead of returning null.
			get
			{
				MacroCommandAttr nameAttr = Attributes[_NAME];
				if(nameAttr != null)
				{
					return nameAttr.Value;
				}
				else
				{
					throw new Exception("Macro function name is unknown!");
				}
			}
		}
		#endregion

		#region IEvaluable Members

		/// <summary>
		/// <see cref="IEvaluable.ReturnValue"/>
		/// </summary>
		public string ReturnValue
		{
		    // The value is a string and stays null until some command assigns it. Nothing in this
		    // class resets it between executions.
		    get{ return m_return; }
		    set{ m_return = value; }
		}
		#endregion
	}
}

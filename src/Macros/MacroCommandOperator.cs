namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandOperator.
	/// </summary>
	public abstract class MacroCommandOperator : MacroCommandBoolExpression
	{
		/// <summary>
		/// Optimize command attribute name.
		/// </summary>
		protected const string _OPTIMIZE = "optimize";

		/// <summary>
		/// Operator optimization flag.
		/// </summary>
		private bool m_optimize = true;

		/// <summary>
		/// <see cref="MacroCommandBoolExpression.MacroCommandBoolExpression"/>
		/// </summary>
		public MacroCommandOperator() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommandBoolExpression.MacroCommandBoolExpression"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandOperator(MacroCommand parent, 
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
			// The base setup runs before the "optimize" attribute is read.
			base.Initialize();
			MacroCommandAttr optAttr = Attributes[_OPTIMIZE];
			if(optAttr != null)
			{
				// bool.Parse accepts only "true" or "false", ignoring case and surrounding
				// whitespace. Any other text throws FormatException, so a bad value fails at
				// initialization.
				m_optimize = bool.Parse(optAttr.Value);
			}
		}
		#endregion

		/// <summary>
		/// Optimization flag.
		/// </summary>
		protected bool Optimize
		{
		    // This defaults to true when the attribute is absent.
		    get{ return m_optimize; }
		}
	}
}

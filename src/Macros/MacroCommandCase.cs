namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandCase.
	/// </summary>
	public class MacroCommandCase : MacroCommandSub
	{
		/// <summary>
		/// Case value attribute name.
		/// </summary>
		protected const string _VALUE = "value";

		/// <summary>
		/// Value of this case.
		/// </summary>
		protected string m_value;

		/// <summary>
		/// <see cref="MacroCommandSub.MacroCommandSub"/>
		/// </summary>
		public MacroCommandCase() : base()
		{}

		/// <summary>
		/// <see cref="MacroCommand.MacroCommand"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandCase(MacroCommand parent, 
			MacroCommandAttr[] inputAttrs, 
			MacroCommand[] subCommands) : 
			base(parent,inputAttrs, subCommands)
		{}

		#region MacroCommandSub overrides
		/// <summary>
		/// <see cref="MacroCommandSub.Initialize"/>
		/// </summary>
		protected override void Initialize()
		{
			// Runs from Construct twice when parsed: first with no attributes, then with the XML
			// ones.
			base.Initialize();
			MacroCommandAttr valAttr = Attributes[_VALUE];
			// Without a value attribute, m_value stays as it was, which is null on a new case.
			if(valAttr != null)
			{
				m_value = valAttr.Value;
			}
		}
		#endregion
        
		#region MacroCommand overrides
		/// <summary>
		/// <see cref="MacroCommand"/>
		/// </summary>
		public override string CommandID
		{
			get{ return "case"; }
		}
		#endregion

		/// <summary>
		/// Gets the case value.
		/// </summary>
		public string Value
		{
			get{ return m_value; }
		}

		/// <summary>
		/// Creates the case command with specified value.
		/// </summary>
		/// <param name="value"> Value of the case.</param>
		/// <returns> MacroCommandCase instance.</returns>
		public static MacroCommandCase Create(string value)
		{
			// For example, Create("2").ToXml() gives <case value="2"/>.
			return new MacroCommandCase(null, new[] { new MacroCommandAttr(MacroCommandCase._VALUE, value) }, null);
		}
	}
}

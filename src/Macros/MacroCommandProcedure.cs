namespace ELDENIA.ADK.UI.Macros
{
	/// <summary>
	/// Summary description for MacroCommandProcedure.
	/// </summary>
	public class MacroCommandProcedure : MacroCommandFunction
	{
		/// <summary>
		/// <see cref="MacroCommandFunction.MacroCommandFunction"/>
		/// </summary>
		public MacroCommandProcedure() : base()
		{}
        
		/// <summary>
		/// <see cref="MacroCommand.MacroCommand(MacroCommand, MacroCommandAttr[], MacroCommand[])"/>
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="inputAttrs"></param>
		/// <param name="subCommands"></param>
		public MacroCommandProcedure(MacroCommand parent, 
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
			// This id is the element name used for procedures. The name itself comes from the
			// "name" attribute that the base class reads.
			get{ return "procedure"; }
		}
		#endregion

		/// <summary>
		/// Creates the macro command procedure with specified name.
		/// </summary>
		/// <param name="name"> Required name of the macro command procedure.</param>
		/// <returns> Macro command procedure.</returns>
		public static MacroCommandProcedure Create(string name)
		{
			// The collection initializer adds to the Attributes collection that the constructor
			// created rather than replacing it. The name is stored as given, without checks.
			return new MacroCommandProcedure() { Attributes = {  new MacroCommandAttr(MacroCommandProcedure._NAME, name) } };
		}
	}
}

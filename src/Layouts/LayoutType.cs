namespace ELDENIA.ADK.UI.Layouts
{
	/// <summary>
	/// LayoutType specifies the collection and visual appearance of layout windows that may be associated with a PortSate.
	/// </summary>
	/// <remarks>
	/// 	<para>LayoutType has three major values, where edit layouts show the dominance of a specific context management subsystem.</para>
	/// 	<para>ToolWindows: Dominant is the tool window layouts are shown, editors may be revealed when the ToolWindow is closed.</para>
	/// 	<para>Editor: Dominat are the edit windows, tool window may appear when an action requires, but the dominane window (editor) may not be closed.</para>
	/// 	<para>DataState: This is a serializable version of the EditState.  It is intended for only short term persistence and is less useful across super sessions or for long term support.  During session saves, the current state of the port is saved as a DataState object.</para>
	///	</remarks>"
	/// <seealso cref="ELDENIA.ADK.UI.Layouts.ILayout"/>
	/// <seealso cref="ELDENIA.ADK.UI.States.State"/>
	/// <seealso cref="ELDENIA.ADK.UI.States.DataState"/>
	/// <seealso cref="ELDENIA.ADK.UI.States.SessionState"/>
	public enum LayoutType
	{
		/// <summary>
		/// Values are explicit, so a stored LayoutType keeps its meaning; keep the numbers fixed.
		/// Editor is 0, so an unset layout is editor-focused.
		/// </summary>
		Editor=0,		//editor focused
		ToolWindow=1,	//tool focused
		/// <summary>
		/// Only this value names a serialized state; the other two describe which windows dominate.
		/// </summary>
		DataState=2		//serialized state
	}
}

namespace ELDENIA.ADK.UI.States
{
	/// <summary>
	/// Rule result is the definition of the direction of the rules to execute.
	/// Cancel 		: processing should be canceled
	/// Continue 	: no process completed, but continue with other rules
	/// Update		: state has been changed by a Rule; the state instance should be updated to the new state
	/// </summary>
	public enum RuleResult
	{
		/// <summary>
		/// Cancel is 0, so an unassigned result means cancel.
		/// </summary>
		Cancel,
		Continue,
		Update
	}

	/// <summary>
	/// Identifies the kind of window that sent a notification.
	/// </summary>
	public enum SenderWindowType
	{
		/// <summary>
		/// Undefined is 0, so an unset sender type stays undefined.
		/// </summary>
		Undefined,
		EditorWindow,
		ToolWindow
	}
}

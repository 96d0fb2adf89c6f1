namespace ELDENIA.ADK.UI.RenderClasses
{
	using System.Windows.Forms;

	/// <summary>
	/// Used to control node editing states.  Uses flags with precedence where predominant values are higher value integers.
	/// 
	/// Standard edits inforce a tree organization. So for instance added objects will be 'Viewed' and then edited (adding a bracket pair) to be EditState = EditedStructural.
	/// </summary>
	public enum RCNodeEditStates
	{
		/// <summary>
		/// Powers of two without [Flags]; precedence is by size, so the higher value wins, e.g.
		/// EditedStructural (4) over EditedPlain (2).
		/// </summary>
		None				= 0,	// normal rendering
		Viewed				= 1,	// add to list view control
		EditedPlain			= 2,	// can not move to edit buffer (node has child editable nodes), but text was changed
		EditedStructural	= 4		// edit (add {} pair, etc.)
	}

	/// <summary>
	/// Allows event raising of a tree view to be suspended and resumed.
	/// </summary>
	public interface IRCTreeViewExtension
	{
		void SuspendEvents();
		void ResumeEvents();
	}
}

using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI.States
{
	/// <summary>
	/// Holds the given BCExplorerBase array through the StateObject base.
	/// </summary>
	public class StateOptList : States.StateObject
	{
		public StateOptList(BCExplorerBase[] bcList) : base(bcList) { }
	}
}

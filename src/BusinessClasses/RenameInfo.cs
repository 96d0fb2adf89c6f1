/*
 * Carries the new name and a dirty-handling flag. The parameterless Rename passes null, so
 * UpdateList is null rather than empty.
 */
namespace ELDENIA.ADK.UI.BusinessClasses
{
	public class RenameInfo
	{
		public string NewName;
		public bool DirtyStatusHandled;
		public BCExplorerBase[] UpdateList;

		public RenameInfo(string newName, bool dirtyStatusHandled, params BCExplorerBase[] updateList)
		{
			NewName = newName;
			DirtyStatusHandled = dirtyStatusHandled;
			UpdateList = updateList;
		}
	}
}

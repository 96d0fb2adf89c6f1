/*
 * Carries the options and lists used by Delete. The parameterless Delete passes true for dirty
 * handling and null for both lists.
 */
namespace ELDENIA.ADK.UI.BusinessClasses
{
	public class DeleteInfo
	{
		public bool DirtyStatusHandled;
		public BCExplorerBase[] RefreshList;
		public BCObjectBase[] DeleteNotificationList;
		public Diagnostics.DiagnosticLogItem[] DiagnosticLogItemList;

		public DeleteInfo(
			bool dirtyStatusHandled,
			BCExplorerBase[] refreshList,
			BCObjectBase[] deleteNotificationList
			)
		{
			DirtyStatusHandled = dirtyStatusHandled;
			RefreshList = refreshList;
			DeleteNotificationList = deleteNotificationList;
		}
	}
}

/*
 * Carries the inserted objects, the ID of the node to select and the data class name used by
 * Insert.
 */
namespace ELDENIA.ADK.UI.BusinessClasses
{
	public class InsertInfo
	{
		public object[]    InsertedList;

		public Diagnostics.DiagnosticLogItem[] DiagnosticLogItemList;
		public string SelectNodeID = "";
		public string DataClass = "";

		/// <summary>
		/// Import stays enabled unless bImport is set to false.
		/// </summary>
		private bool m_bImport = true;
		public InsertInfo(object[] insertedList, string selectID, string dataClass)
		{
			InsertedList = insertedList;
			SelectNodeID = selectID;
			DataClass = dataClass;
		}
		public bool bImport
		{
			get
			{
				return m_bImport;
			}
			set
			{
				m_bImport = value;
			}
		}
	}
}

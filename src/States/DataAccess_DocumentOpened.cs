/*
 * Boolean state type for the document-opened flag, editable with the boolean state editor.
 */
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.States
{
	[State(typeof(StateBooleanEditor))]
	public class DataAccess_DocumentOpened : StateBoolean
	{
		public DataAccess_DocumentOpened(bool bValue) : base(bValue)
		{
		}
	}
}

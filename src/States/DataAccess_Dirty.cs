/*
 * Boolean state type for the dirty flag, registered with the boolean state editor.
 */
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.States
{
	[State(typeof(StateBooleanEditor))]
	public class DataAccess_Dirty : StateBoolean
	{
		public DataAccess_Dirty(bool bValue) : base(bValue)
		{
		}
	}
}

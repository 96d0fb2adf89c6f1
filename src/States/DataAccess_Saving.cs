/*
 * Boolean state type for the saving flag, edited with the boolean editor.
 */
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.States
{
	[State(typeof(StateBooleanEditor))]
	public class DataAccess_Saving : StateBoolean
	{
		public DataAccess_Saving(bool bValue) : base(bValue)
		{
		}
	}
}

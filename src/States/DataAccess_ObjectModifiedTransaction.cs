/*
 * Boolean state type carrying a transaction flag passed straight to the base class.
 */
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.States
{
	[State]
	public class DataAccess_ObjectModifiedTransaction : StateBoolean
	{
		public DataAccess_ObjectModifiedTransaction(bool transaction) : base(transaction)
		{
		}
	}
}

using System;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Carries the state raised by a data access port.
	/// </summary>
	public class StateEventArgs : EventArgs
	{
		private readonly StateBase m_state;

		/// <summary>
		/// The reference is stored unchecked, so State may be null.
		/// </summary>
		public StateEventArgs(StateBase value)
		{
			m_state = value;
		}

		/// <summary>
		/// The raised state.
		/// </summary>
		public StateBase State
		{
			get
			{
				return m_state;
			}
		}
	}
}

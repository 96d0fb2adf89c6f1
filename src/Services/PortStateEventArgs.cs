using System;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Carries the state of a data access port.
	/// </summary>
	public class PortStateEventArgs : EventArgs
	{
		private readonly PortState m_state;
		private readonly bool m_start;
		private readonly bool m_silent;

		/// <summary>
		/// All three values are set only here and kept in readonly fields, so every handler of one
		/// event sees the same values.
		/// </summary>
		public PortStateEventArgs(PortState value, bool start, bool silent)
		{
			m_state = value;
			m_start = start;
			m_silent = silent;
		}

		/// <summary>
		/// Whether the port works in silent mode.
		/// </summary>
		public bool SilentPortMode
		{
			get
			{
				return m_silent;
			}
		}

		/// <summary>
		/// The port state.
		/// </summary>
		public PortState State
		{
			get
			{
				return m_state;
			}
		}

		/// <summary>
		/// Whether the state has started.
		/// </summary>
		public bool Started
		{
			get
			{
				return m_start;
			}
		}
	}
}

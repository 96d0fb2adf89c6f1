/*
 * Wraps one Mode as a state value. Every constructor ends in ValidateState, which puts the
 * provider's DefaultMode in place of a null mode, so Mode and Value always have an instance to
 * read.
 */
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
	/// <summary>
	/// State holding the current package mode.
	/// </summary>
	[State(typeof(ModeEditor))]
	public class Application_PackageMode : StateBase
	{
		private Mode m_mode;

		internal Application_PackageMode()
		{
			ValidateState();
		}

		internal Application_PackageMode(Mode mode)
		{
			m_mode = mode;
			ValidateState();
		}

		internal Application_PackageMode(string modeId)
		{
			// An id missing from the provider's list gives null here, which ValidateState then
			// replaces.
			m_mode = ModeServiceProvider.Instance.Modes[modeId];
			ValidateState();
		}

		public string Value
		{
			get
			{
				return m_mode.Id;
			}
		}

		public Mode Mode
		{
			get
			{
				return m_mode;
			}
		}

		protected void ValidateState()
		{
			if (m_mode == null)
				m_mode = ModeServiceProvider.Instance.DefaultMode;
		}

		public override string ToString()
		{
			return m_mode.Id;
		}
	}
}

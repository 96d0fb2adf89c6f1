/*
 * Keeps the list of package modes read from the registry and stores the current mode in the state
 * service as an Application_PackageMode state. LoadModeDefinitions appends one package's modes and
 * then makes the default mode current. UnloadModeDefinitions removes them and pushes an empty
 * state, which resolves to whatever default is left. CurrentMode reads that state back and falls
 * back to DefaultMode and then to Mode.Empty, so it never returns null. SetPackageMode by id is
 * the public way to switch modes.
 */
using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Service class for managing package modes.
    /// </summary>
	[ServiceProvider(ServiceStartup.Default, new string[] { "CRegistryServiceProvider", "CStateServiceProvider"})]
	public class ModeServiceProvider : System.IDisposable
	{
        #region Fields
		//access to services
		private CRegistryServiceProvider m_registry;
		private CStateServiceProvider m_state;

		private ModeCollection m_modes;
		#endregion

		#region Constructor?Dispose

		public ModeServiceProvider()
		{
			m_modes = new ModeCollection();

			m_registry = CRegistryServiceProvider.Instance;
			m_state = CStateServiceProvider.Instance;
			m_state.SubscribeState(new StateChangeHandler(State_DocumentLoaded), typeof(DataAccess_DocumentLoaded));
			m_state.SubscribeState(new StateChangeHandler(State_PackageMode), typeof(Application_PackageMode), true);
		}

		#region System.IDisposable Members
		public void Dispose()
		{
			m_state.UnsubscribeState(new StateChangeHandler(State_DocumentLoaded), typeof(DataAccess_DocumentLoaded));
			m_state.UnsubscribeState(new StateChangeHandler(State_PackageMode), typeof(Application_PackageMode));
			m_registry = null;
			m_state = null;
			m_modes = null;
		}
		#endregion
		#endregion

		#region Utility Methods
		public static ModeServiceProvider Instance
		{
			get
			{
				return (ModeServiceProvider)CServiceManager.Instance.Services[typeof(ModeServiceProvider)];
			}
		}

		/// <summary>
		/// Sets the Package Mode
		/// </summary>
		/// <param name="modeId">Package Mode</param>
		public bool SetPackageMode(string modeId)
		{
			// Example: with modes A (default) and B and A current, "B" switches and returns
			// whether the state now holds B. "A" returns false and leaves the state alone, and an
			// unknown id throws.
			if (m_modes.Contains(modeId))
			{
				if (modeId != CurrentMode.Id)
				{
					Mode mode = m_modes[modeId];
					// The busy status is ended in finally, so a throwing state change still clears
					// it.
					StatusBarServiceProvider.Instance.BeginBusyStatus();
					try
					{
						return SetPackageMode(mode);
					}
					finally
					{
						StatusBarServiceProvider.Instance.EndBusyStatus();
					}
				}
				return false;
			}
			throw new Exception("Mode definition not found.");
		}

		public Mode DefaultMode
		{
			get
			{
				Mode mode = m_modes.GetDefaultMode();
				if (mode == null) return Mode.Empty;
				return mode;
			}
		}

		public Mode CurrentMode
		{
			get
			{
				Application_PackageMode modeState = (Application_PackageMode) m_state.GetState(typeof(Application_PackageMode));
				if (modeState == null || modeState.Mode == null) return DefaultMode;
				return modeState.Mode;
			}
		}

		public ModeCollection Modes
		{
			get
			{
				return m_modes;
			}
		}

		/// <summary>
		/// Sets the Package Mode
		/// </summary>
		/// <param name="mode">Package Mode</param>
		protected bool SetPackageMode(Mode mode)
		{
			m_state.SetState(new Application_PackageMode(mode));
			Application_PackageMode modeState = m_state.GetState(typeof(Application_PackageMode)) as Application_PackageMode;
			// Compares by reference with the instance just set, so this is false if the state
			// service kept a different mode.
			return (modeState != null && (modeState.Mode == mode));
		}

		protected void SetupStatusbarPanel(Mode mode)
		{
		}

		protected void CheckDefaultMode()
		{
			// When no package supplied any mode, the shared Empty mode is added, so Modes holds
			// one default entry for the editor to list.
			if (m_modes.Count == 0) m_modes.Add(Mode.Empty);
			SetPackageMode(DefaultMode);
		}
		#endregion

        #region Public Methods
		public void LoadModeDefinitions(string packageId)
		{
			foreach(CRegistryNode modeReg in m_registry.SelectNodes("//package[@id='"+packageId+"']/modes/mode"))
				m_modes.Add(Mode.FromRegistryNode(modeReg));
			CheckDefaultMode();
		}

		public void UnloadModeDefinitions(string packageId)
		{
			// Walks backwards so that removing an item does not shift indexes still to be visited.
			for (int i = m_modes.Count-1; i>=0; --i)
			{
				Mode mode = m_modes[i];
				if (mode.PackageId == packageId)
					m_modes.Remove(mode);
			}
			// Empty has a null PackageId, so the loop removes it only when packageId is null; here
			// it is dropped in every case.
			if (m_modes.Contains(Mode.Empty)) m_modes.Remove(Mode.Empty);
			m_state.SetState(new Application_PackageMode());
		}
		#endregion

		#region State Change Handlers
		private void State_PackageMode (StateBase state)
		{
			Application_PackageMode modeState = state as Application_PackageMode;
			if (modeState != null)
			{
				SetupStatusbarPanel(modeState.Mode);
			}
		}
		
		private void State_DocumentLoaded (StateBase state)
		{
			DataAccess_DocumentLoaded documentLoadedState = state as DataAccess_DocumentLoaded;
			if (documentLoadedState != null && documentLoadedState.Value)
			{
				SetupStatusbarPanel(DefaultMode);
			}
		}
		#endregion
	}
}

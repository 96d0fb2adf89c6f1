using System;
using System.Collections;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Keeps the application's states by class name and notifies their subscribers when one is set.
	/// </summary>
	[ServiceProvider(ServiceStartup.BeforeMain)]
	public class CStateServiceProvider
	{
		private readonly Hashtable m_States = new Hashtable();
		private readonly Hashtable m_Handlers = new Hashtable();

		public static CStateServiceProvider Instance
		{
			get { return (CStateServiceProvider)CServiceManager.Instance.Services[typeof(CStateServiceProvider)]; }
		}

		public event EventHandler BeforeStateListChange;
		public event EventHandler AfterStateListChange;
		public event EventHandler StateChangeQueueEmpty;

		#region Subscription

		public void SubscribeState(StateChangeHandler handler, string stateName, bool notifyNow = false)
		{
			m_Handlers[stateName] = (StateChangeHandler)m_Handlers[stateName] + handler;
			StateBase state = GetState(stateName);
			if (notifyNow && state != null)
				handler(state);
		}

		public void SubscribeState(StateChangeHandler handler, Type stateType, bool notifyNow = false)
		{
			SubscribeState(handler, stateType.Name, notifyNow);
		}

		public void SubscribeState<T>(StateChangeHandler handler) where T : StateBase
		{
			SubscribeState(handler, typeof(T));
		}

		public void UnsubscribeState(StateChangeHandler handler, string stateName)
		{
			m_Handlers[stateName] = (StateChangeHandler)m_Handlers[stateName] - handler;
		}

		public void UnsubscribeState(StateChangeHandler handler, Type stateType)
		{
			UnsubscribeState(handler, stateType.Name);
		}

		public void UnsubscribeState<T>(StateChangeHandler handler) where T : StateBase
		{
			UnsubscribeState(handler, typeof(T));
		}

		#endregion

		#region States

		/// <summary>
		/// Stores the state under its class name and notifies the subscribers, except the sender the state ignores.
		/// </summary>
		public void SetState(StateBase state)
		{
			string name = state.GetType().Name;
			m_States[name] = state;
			StateChangeHandler handlers = (StateChangeHandler)m_Handlers[name];
			if (handlers == null)
				return;
			foreach (StateChangeHandler handler in handlers.GetInvocationList())
			{
				if (state.IgnoredSenderID != null && handler.Target != null && handler.Target.GetHashCode().ToString() + "_" == state.IgnoredSenderID)
					continue;
				try
				{
					handler(state);
				}
				catch (Exception e)
				{
					CReports.ReportError(this, e);
				}
			}
		}

		public StateBase GetState(Type stateType)
		{
			return GetState(stateType.Name);
		}

		public StateBase GetState(string stateName)
		{
			return (StateBase)m_States[stateName];
		}

		public T GetState<T>() where T : StateBase
		{
			return (T)GetState(typeof(T));
		}

		#endregion

		public string[] StateListToArray() { throw new NotImplementedException("area C"); }
		public void SuspendStateChange(string stateName) { throw new NotImplementedException("area C"); }
		public void ResumeStateChange(string stateName) { throw new NotImplementedException("area C"); }
		public void LoadPackageStates(string packageId) { throw new NotImplementedException("area C"); }
		public void UnloadPackageStates(string packageId) { throw new NotImplementedException("area C"); }
	}
}

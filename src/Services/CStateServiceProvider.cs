using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// Keeps the application's states by class name, applies the state rules of the loaded packages' services
	/// and notifies the subscribers when a state is set.
	/// </summary>
	[ServiceProvider(ServiceStartup.BeforeMain)]
	public class CStateServiceProvider
	{
		/// <summary>
		/// Keys are short class names (Type.Name), not full names. A null value marks a state that
		/// a package declared but nobody has set yet.
		/// </summary>
		private readonly Hashtable m_States = new Hashtable();
		/// <summary>
		/// Each entry is a multicast StateChangeHandler per state name. A handler can subscribe
		/// before the state is declared or set.
		/// </summary>
		private readonly Hashtable m_Handlers = new Hashtable();
		private readonly Dictionary<string, string> m_StatePackages = new Dictionary<string, string>();
		/// <summary>
		/// Having a key means the state is suspended. The value is the last state held, and stays
		/// null until one arrives.
		/// </summary>
		private readonly Dictionary<string, StateBase> m_Suspended = new Dictionary<string, StateBase>();
		private readonly List<KeyValuePair<string, StateRuleBase>> m_Rules = new List<KeyValuePair<string, StateRuleBase>>();
		private readonly List<KeyValuePair<string, StateRuleBase>> m_PostRules = new List<KeyValuePair<string, StateRuleBase>>();
		/// <summary>
		/// Counts nested SetState calls, since rules and handlers may set states themselves.
		/// StateChangeQueueEmpty fires only when the outermost call ends.
		/// </summary>
		private int m_Depth;

		/// <summary>
		/// Loads the states of the default package when the service manager runs.
		/// </summary>
		public CStateServiceProvider()
		{
			if (CServiceManager.Instance != null)
				LoadPackageStates(CServiceManager.DefaultPackage);
		}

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
			// Adding to a missing entry yields just the handler. Removing the last handler leaves
			// null, which SetState treats as no subscribers.
			m_Handlers[stateName] = (StateChangeHandler)m_Handlers[stateName] + handler;
			StateBase state = GetState(stateName);
			// notifyNow calls the handler only when the state has a value, not for a declared but
			// unset state.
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
		/// Applies the state's rules in priority order, stores the state under its class name, notifies the subscribers
		/// (except the sender the state ignores) and applies the post rules. A rule that cancels stops the change;
		/// a suspended state is kept until it is resumed.
		/// </summary>
		public void SetState(StateBase state)
		{
			string name = state.GetType().Name;
			// While suspended, each new state replaces the held one and no rules or handlers run.
			// Only the last one set is applied on resume.
			if (m_Suspended.ContainsKey(name))
			{
				m_Suspended[name] = state;
				return;
			}
			// The count is raised before the rules, so the finally block also balances it when a
			// rule cancels and the method returns early.
			m_Depth++;
			try
			{
				if (!ApplyRules(m_Rules, name, ref state))
					return;
				// The list events fire only for a new name. Replacing a value, including the null
				// of a declared state, raises none.
				if (m_States.ContainsKey(name))
					m_States[name] = state;
				else
					ChangeStateList(() => m_States[name] = state);
				StateChangeHandler handlers = (StateChangeHandler)m_Handlers[name];
				if (handlers != null)
				{
					foreach (StateChangeHandler handler in handlers.GetInvocationList())
					{
						// IgnoredSenderID is matched against the handler target's hash code
						// followed by "_", e.g. hash 1234 gives "1234_". Static handlers have no
						// target and are always called.
						if (state.IgnoredSenderID != null && handler.Target != null && handler.Target.GetHashCode().ToString() + "_" == state.IgnoredSenderID)
							continue;
						// A failing handler is reported and the remaining handlers still run.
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
				// The result of the post rules is ignored; the state is already stored and
				// notified, so Cancel has no effect here.
				ApplyRules(m_PostRules, name, ref state);
			}
			finally
			{
				if (--m_Depth == 0 && StateChangeQueueEmpty != null)
					StateChangeQueueEmpty(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Applies the rules of the state in priority order: Update hands the rule's state to the next rules,
		/// Cancel stops the rules and returns false.
		/// </summary>
		private bool ApplyRules(List<KeyValuePair<string, StateRuleBase>> rules, string name, ref StateBase state)
		{
			// ToArray takes a snapshot, so a rule that loads or unloads packages does not disturb
			// the loop. Lower priority runs first, and OrderBy keeps registration order for equal
			// priorities.
			foreach (StateRuleBase rule in rules.Where(r => r.Key == name).Select(r => r.Value).OrderBy(r => r.Priority).ToArray())
			{
				// The rule works on its own reference; its replacement is kept only on Update. A
				// rule that throws is reported and skipped, and does not cancel.
				StateBase updated = state;
				RuleResult result;
				try
				{
					result = rule.Apply(ref updated);
				}
				catch (Exception e)
				{
					CReports.ReportError(this, e);
					continue;
				}
				if (result == RuleResult.Cancel)
					return false;
				if (result == RuleResult.Update)
					state = updated;
			}
			return true;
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

		#region State list

		/// <summary>
		/// The names of the known states: those set and those the loaded packages declare.
		/// </summary>
		public string[] StateListToArray()
		{
			// Declared states whose value is still null are included.
			return m_States.Keys.Cast<string>().ToArray();
		}

		private void ChangeStateList(Action change)
		{
			if (BeforeStateListChange != null)
				BeforeStateListChange(this, EventArgs.Empty);
			change();
			if (AfterStateListChange != null)
				AfterStateListChange(this, EventArgs.Empty);
		}

		/// <summary>
		/// Holds the changes of the state until it is resumed.
		/// </summary>
		public void SuspendStateChange(string stateName)
		{
			if (!m_Suspended.ContainsKey(stateName))
				m_Suspended[stateName] = null;
		}

		/// <summary>
		/// Sets the last state held since the state was suspended.
		/// </summary>
		public void ResumeStateChange(string stateName)
		{
			StateBase state;
			// The entry is removed before SetState; otherwise SetState would still see the name as
			// suspended and hold the state again. Resuming with nothing held just ends the
			// suspension.
			if (m_Suspended.TryGetValue(stateName, out state) && m_Suspended.Remove(stateName) && state != null)
				SetState(state);
		}

		#endregion

		#region Package states

		/// <summary>
		/// Lists the [State] classes of the package's service assemblies and creates the [StateRule] and [StatePostRule]
		/// classes nested in its services.
		/// </summary>
		public void LoadPackageStates(string packageId)
		{
			// The package's services must be registered before ServiceWrappers can list them.
			CServiceManager.Instance.RegisterPackageServices(packageId);
			Type[] services = CServiceManager.Instance.ServiceWrappers.Wrappers.Where(w => w.Package == packageId).Select(w => w.ServiceType).ToArray();
			// Old rules are dropped first so that loading the same package twice does not add its
			// rules twice.
			RemoveRules(packageId);
			foreach (Type type in services.SelectMany(s => s.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic)))
			{
				foreach (StateRuleAttribute rule in type.GetCustomAttributes(typeof(StateRuleAttribute), false))
					AddRule(m_Rules, rule.StateName, type, packageId, rule.Priority);
				foreach (StatePostRuleAttribute rule in type.GetCustomAttributes(typeof(StatePostRuleAttribute), false))
					AddRule(m_PostRules, rule.StateName, type, packageId, rule.Priority);
			}
			// Names already known are skipped, so the package that first declares a name owns it
			// in m_StatePackages. Unloading another package that declares the same name leaves it
			// in place.
			string[] names = services.Select(s => s.Assembly).Distinct().SelectMany(a => a.GetTypes())
				.Where(t => t.IsSubclassOf(typeof(StateBase)) && t.IsDefined(typeof(StateAttribute), false) && !m_States.ContainsKey(t.Name))
				.Select(t => t.Name).Distinct().ToArray();
			ChangeStateList(() =>
			{
				foreach (string name in names)
				{
					m_States[name] = null;
					m_StatePackages[name] = packageId;
				}
			});
		}

		private void AddRule(List<KeyValuePair<string, StateRuleBase>> rules, string stateName, Type ruleType, string packageId, int priority)
		{
			try
			{
				// A rule class needs a constructor taking (string packageId, int priority). If
				// creation fails, the inner exception of a TargetInvocationException is reported
				// and the rule is left out.
				rules.Add(new KeyValuePair<string, StateRuleBase>(stateName, (StateRuleBase)ReflectionHelper.CreateInstance(ruleType, new object[] { packageId, priority })));
			}
			catch (Exception e)
			{
				CReports.ReportError(this, e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}

		private void RemoveRules(string packageId)
		{
			m_Rules.RemoveAll(r => r.Value.PackageID == packageId);
			m_PostRules.RemoveAll(r => r.Value.PackageID == packageId);
		}

		/// <summary>
		/// Removes the package's rules and the states it declared.
		/// </summary>
		public void UnloadPackageStates(string packageId)
		{
			RemoveRules(packageId);
			// Only declared names recorded for this package are removed. States set without a
			// declaration stay.
			string[] names = m_StatePackages.Where(p => p.Value == packageId).Select(p => p.Key).ToArray();
			ChangeStateList(() =>
			{
				foreach (string name in names)
				{
					m_States.Remove(name);
					m_StatePackages.Remove(name);
				}
			});
		}

		#endregion
	}
}

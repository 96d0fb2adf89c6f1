/*
 * Turns the dotted names inside menu condition expressions into live values by overriding
 * ExpressionChecker's per-kind hooks, which the static Evaluate overloads reach through the
 * inherited EvaluateExpression. Most hooks split the name on periods and fetch a head object from
 * a singleton provider. They then walk the remaining segments with
 * MenuReflectionHelper.InvokeMethodOrGetProperty, feeding each result into the next call. When
 * evaluate is false, a hook whose name passes its segment-count check returns true without any
 * lookup.
 */
using System;
using System.Windows.Forms;

// Core project
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using ELDENIA.ADK.UI.Commands;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Summary description for ExpressionHelper.
	/// </summary>
	public class ExpressionHelper : ExpressionChecker
	{
		public ExpressionHelper()
		{
		}

		/// <summary>
		/// Forwards with handleExceptions set to true.
		/// </summary>
		public static bool Evaluate(string expression, bool defaultValue, bool evaluate)
		{
			return Evaluate(expression, defaultValue, evaluate, true);
		}

		public static bool Evaluate(string expression, bool defaultValue, bool evaluate,
			bool handleExceptions)
		{
			// Builds a new helper on each call and passes all four arguments to the inherited
			// EvaluateExpression.
			return new ExpressionHelper().EvaluateExpression(expression, defaultValue, evaluate, handleExceptions);
		}

		/// <summary>
		/// Accepts names with or without a leading STATE keyword, so "STATE.Busy" and "Busy" both
		/// fetch state Busy. A single state segment must be a StateBoolean and yields its Value;
		/// longer paths may yield any object.
		/// </summary>
		protected override object EvaluateStateValue(string StateName, bool evaluate)
		{
			CStateServiceProvider stateProv = CStateServiceProvider.Instance;

			// The provider is needed only when evaluate is true; with evaluate false a null
			// provider is tolerated, because true is returned below.
			if(evaluate && stateProv == null)
				throw new NullReferenceException("StateServiceProvider reference is null");

			States.StateBoolean state = null;

			// parse the name to see if a property is specified
			string[] split = StateName.Split('.');
			object val = null;
			int start = 0;
			if(split.Length > 0)
			{
				// The first segment is upper-cased before the comparison, so "state.Busy" also
				// counts as keyword plus name; start then points past the keyword.
				if(split[0].ToUpper().Equals(MenuGlobals.C_KEYWORD_STATE))
				{
					start = 1;
				}
			}
			else
			{
				throw new Exception(string.Format("Error in state definition - '{0}'", StateName));
			}

			// With evaluate false the name is only split, never resolved, and true is returned.
			if (evaluate) 
			{
				// The single-segment case: a state that exists but is not a StateBoolean becomes
				// null through the as cast and is reported as not initiated.
				if(split.Length == (start + 1))
				{
					// Any exception from GetState is replaced by one naming the segment, and the
					// original exception is not kept.
					try
					{
						state = stateProv.GetState(split[start]) as States.StateBoolean;
					}
					catch
					{
						throw new Exception("Incorrect state " + split[start] + " definition");
					}
					if(state != null)
						return state.Value;
					else
						throw new NullReferenceException("State " + StateName + " is not initiated");
				}
				else if(split.Length > (start + 1))
				{
					// start at the second item
					val = stateProv.GetState(split[start]);
					// Unlike the single-segment case, GetState is not wrapped here, so its
					// exceptions propagate unchanged.
					if(val == null)
						throw new NullReferenceException("State " + StateName + " is not initiated");

					// Each segment is applied to the previous result. For STATE.Doc.Title.Length,
					// Doc is fetched, Title is read from it, then Length from that; a null at any
					// step throws naming that segment.
					for (int i = (start+1); i < split.Length; i++)
					{
						if (val != null) 
						{
							val = MenuReflectionHelper.InvokeMethodOrGetProperty(val, 
								split[i], null);
							if(val == null)
								throw new NullReferenceException("State " + StateName + " ... " + split[i] + " is not initiated");
						} 
						else
						{
							throw new Exception("Incorrect state or property " + StateName);
						}
					}
					return val;
				} 
			} 
			else
			{
				// by default, these conditions are enabled
				return true;
			}
			// Reached only when evaluate is true and no name follows the keyword, as with "STATE"
			// alone.
			throw new Exception(string.Format("Error in state property definition - '{0}'", StateName));
		}

		/// <summary>
		/// Needs at least two segments. The first is skipped without being checked, the second
		/// names an entry in CServiceManager.Instance.Services, and any others are walked by
		/// reflection. Because the length check comes first, "SERVICE" alone throws even when
		/// evaluate is false, unlike the state hook.
		/// </summary>
		protected override object EvaluateServiceValue(string serviceName, bool evaluate)
		{
			// parse map name assuming the period to be a seperator.
			string[] split = serviceName.Split('.');
			object val = null;
			if(split.Length >= 2)
			{
				if(evaluate) 
				{
					// split[0] is reserved keyword "Service";
					val = CServiceManager.Instance.Services[split[1]];
					if(val == null)
						throw new NullReferenceException("Service " + serviceName + " is not initiated");

					for (int i = 2; i < split.Length; i++) 
					{
						if (val != null) 
						{
							val = MenuReflectionHelper.InvokeMethodOrGetProperty(val, split[i], null);
							if(val == null)
								throw new NullReferenceException("Service " + serviceName + " ... " + split[i] + " is not initiated");
						} 
						else
						{
							throw new Exception("Incorrect service or property " + serviceName + " definition");
						}
					}
					return val;
				} 
				else
				{
					// by default, these conditions are enabled
					return true;
				}
			} 
			else
			{
				throw new Exception(string.Format("Error in service property definition - '{0}'", serviceName));
			}
		}

		/// <summary>
		/// Same shape as the service hook, but the head object comes from GetCommandByName. Any
		/// exception from that lookup is swallowed, so a failed lookup and an unknown name both end
		/// in the same "is corrupted" error.
		/// </summary>
		protected override object EvaluateCommandValue(string commandName, bool evaluate)
		{
			// parse map name assuming the period to be a seperator.
			string[] split = commandName.Split('.');
			object val = null;
			if(split.Length >= 2)
			{
				if(evaluate) 
				{
					// split[0] is reserved keyword "Commands";
					// retrieve the repository of commands and get the Command object.
					try
					{
						val = ApplicationCommands.Instance.Commands.GetCommandByName(split[1]);
					}
					catch
					{
					}
					if(val == null)
						throw new NullReferenceException("Command " + commandName + " is corrupted");

					for (int i = 2; i < split.Length; i++) 
					{
						if (val != null) 
						{
							val = MenuReflectionHelper.InvokeMethodOrGetProperty(val, split[i], null);
							if(val == null)
								throw new NullReferenceException("Command " + commandName + " ... " + split[i] + " is not initiated");
						} 
						else
						{
							throw new Exception("Incorrect method or property " + commandName + " definition");
						}
					}
					return val;
				} 
				else
				{
					// by default, these conditions are enabled
					return true;
				}
			} 
			else
			{
				throw new Exception(string.Format("Error in Command property definition - '{0}'", commandName));
			}
		}
		
		/// <summary>
		/// Same shape again, with the head object from the ToolWindowsServiceProvider indexer. Its
		/// exceptions are swallowed, so a failed lookup and an unknown window both report the
		/// window as not currently loaded.
		/// </summary>
		protected override object EvaluateToolWindowValue(string toolWinName, bool evaluate)
		{
			// parse map name assuming the period to be a seperator.
			string[] split = toolWinName.Split('.');
			object val = null;
			if(split.Length >= 2)
			{
				if(evaluate) 
				{
					// split[0] is reserved keyword "TOOLWINDOW";
					try
					{
						val = ToolWindowsServiceProvider.Instance[split[1]];
					}
					catch
					{
					}
					if(val == null)
						throw new NullReferenceException("ToolWindow " + toolWinName + " is not currently loaded");

					for (int i = 2; i < split.Length; i++) 
					{
						if (val != null) 
						{
							val = MenuReflectionHelper.InvokeMethodOrGetProperty(val, split[i], null);
							if(val == null)
								throw new NullReferenceException("ToolWindow " + toolWinName + " ... " + split[i] + " is not initiated");
						} 
						else
						{
							throw new Exception("Incorrect method or property " + toolWinName + " definition");
						}
					}
					return val;
				} 
				else
				{
					// by default, these conditions are enabled
					return true;
				}
			} 
			else
			{
				throw new Exception(string.Format("Error in ToolWindow property definition - '{0}'", toolWinName));
			}
		}

		/// <summary>
		/// The head object comes from DocumentManagementBase.Create with the second segment and
		/// false. That call is not wrapped, so its exceptions reach the caller as they are.
		/// </summary>
		protected override object EvaluateManagementValue(string managementName, bool evaluate)
		{
			// parse map name assuming the period to be a seperator.
			string[] split = managementName.Split('.');
			object val = null;
			if(split.Length >= 2)
			{
				if(evaluate) 
				{
					// split[0] is reserved keyword "MANAGEMENT";

					val = DocumentManagementBase.Create(split[1], false);
					if(val == null)
						throw new NullReferenceException("Management " + managementName + " is not initiated");

					for (int i = 2; i < split.Length; i++) 
					{
						if (val != null) 
						{
							val = MenuReflectionHelper.InvokeMethodOrGetProperty(val, split[i], null);
							if(val == null)
								throw new NullReferenceException("Management " + managementName + " ... " + split[i] + " is not initiated");
						} 
						else
						{
							throw new Exception("Incorrect method or property " + managementName + " definition");
						}
					}
					return val;
				} 
				else
				{
					// by default, these conditions are enabled
					return true;
				}
			} 
			else
			{
				throw new Exception(string.Format("Error in management property definition - '{0}'", managementName));
			}
		}

		
		/// <summary>
		/// Takes exactly two segments, split by TextExpressionChecker.Split rather than
		/// string.Split; any other count throws even when evaluate is false. The key is tried in
		/// package, then integration, then application resources, and the first non-null string
		/// wins.
		/// </summary>
		protected override object EvaluateResourceValue(string resourceName, bool evaluate)
		{
			// parse map name assuming the period to be a seperator.
			string[] split = TextExpressionChecker.Split(resourceName, '.');
			if(split.Length == 2)
			{
				if(evaluate) 
				{
					// split[0] is reserved keyword "RESOURCE";
					// look up each resource context to find the string.
					ResourcesServiceProvider resProv = ResourcesServiceProvider.Instance;
					string resourceKey = split[1];
					string resourceValue = null;
                    if (resourceValue == null && resProv.PackageResources != null)
                    {
                        resourceValue = resProv.PackageResources.GetString(resourceKey);
                    }
                    if (resourceValue == null && resProv.IntegrationResources != null)
                    {
                        resourceValue = resProv.IntegrationResources.GetString(resourceKey);
                    }
					if(resourceValue == null && resProv.ApplicationResources != null)
					{
						resourceValue = resProv.ApplicationResources.GetString(resourceKey);
					}
					// A key found in none of the tables yields an empty string instead of the
					// exception the other hooks throw.
					if(resourceValue == null)
					{
						resourceValue = "";
					}
					return resourceValue;
				} 
				else
				{
					// by default, these conditions are enabled
					return true;
				}
			} 
			else
			{
				throw new Exception(string.Format("Error in resource key property definition - '{0}'", resourceName));
			}
		}
	}
}

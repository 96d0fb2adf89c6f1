/*
 * State with no data of its own, marked with the [State] attribute. Only its type tells it apart
 * from other states.
 */
using System;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	[State]
    public class DisableToolbarItem_EditorWndChg : StateBase
    {
        public DisableToolbarItem_EditorWndChg() : base () { }
    }
}

/*
 * StateString holds one fixed string value. The two [State] subclasses below add nothing but their
 * type, so each is a separate state carrying a string ID.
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
	public class StateString : StateBase
    {
        string m_Value;

        public StateString(string sValue)
        {
            m_Value = sValue;
        }

        public string Value
        {
            get
            {
                return m_Value;
            }
        }

        /// <summary>
        /// Returns the held value unchanged, which may be null.
        /// </summary>
        public override string ToString()
        {
            return m_Value;
        }
    }

	[State]
    public class ToolbarItem_Refresh : StateString 
    {
        public ToolbarItem_Refresh(string sID) : base(sID)
        { }
    }

	[State]
    public class DeleteDocumentOptNode: StateString
    {
        public DeleteDocumentOptNode(string sID) : base(sID)
        { }
    }
}

/*
 * State that pairs an explorer business object with an item string and a new ID. The item is fixed
 * at construction. The new ID can be replaced later through sNewID.
 */
using System;
using ELDENIA.ADK.UI.BusinessClasses;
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
    public class OptToolbox_OptItem : StateObject
    {
        string m_strItem;
        string m_strNewID;

        public OptToolbox_OptItem(BCExplorerBase bc, string strItem, string sNewID) : base(bc)
        {
            m_strItem = strItem;
            m_strNewID = sNewID;
        }

        public string sItem
        {
            get
            {
                return m_strItem;
            }
        }

        public string sNewID
        {
            get
            {
                return m_strNewID;
            }
            set
            {
                m_strNewID = value;
            }
        }
    }
}

/*
 * State reporting a change to an option business object. It carries the object, an ID, a
 * ModificationType and a Modify flag. The type and ID are fixed at construction. Modify, which
 * defaults to false, can be changed later through its setter.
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
    public class OptData_ObjectModify : StateBusinessClass
    {
        ModificationType m_Type;
        bool m_bModify;
        string m_strID;

        public OptData_ObjectModify(BCBase oObjectRef, string sID, ModificationType type, bool bModify=false) : base(oObjectRef)
        {
            m_Type = type;
            // The optional bModify is false when the caller leaves it out.
            m_bModify = bModify;
            m_strID = sID;
        }

        public ModificationType Type
        {
            get
            {
                return m_Type;
            }
        }

        public bool Modify
        {
            get
            {
                return m_bModify;
            }
            set
            {
                m_bModify = value;
            }
        }

        public string sID
        {
            get
            {
                return m_strID;
            }
        }
    }

}

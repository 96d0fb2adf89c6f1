/*
 * Two states with the same shape, one for a run and one for a refine. Each keeps the explorer
 * business object and a completion flag. The object is passed to StateObject and also kept in
 * m_bcOpt, so bcOpt returns it already typed as BCExplorerBase. Only bComplete can change after
 * construction.
 */
using System;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI.States
{
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	[State]
    public class OptStateRunSucce : StateObject
    {
        bool m_bComplete;
        BCExplorerBase m_bcOpt;

        public OptStateRunSucce(BCExplorerBase bc, bool bComplete) : base(bc)
        {
            // Keeps the typed reference here as well as in the base, so callers need no cast.
            m_bcOpt = bc;
            m_bComplete = bComplete;
        }

        public BCExplorerBase bcOpt
        {
            get
            {
                return m_bcOpt;
            }
        }

        public bool bComplete
        {
            set
            {
                m_bComplete = value;
            }
            get
            {
                return m_bComplete;
            }
        }

    }

    /// <summary>
    /// The refine counterpart of OptStateRunSucce. It has the same members, but as a separate type
    /// it is a separate state.
    /// </summary>
    [State]
    public class OptStateRefineSucce : StateObject
    {
        bool m_bComplete;
        BCExplorerBase m_bcOpt;

        public OptStateRefineSucce(BCExplorerBase bc, bool bComplete) : base(bc)
        {
            m_bcOpt = bc;
            m_bComplete = bComplete;
        }

        public BCExplorerBase bcOpt
        {
            get
            {
                return m_bcOpt;
            }
        }

        public bool bComplete
        {
            set
            {
                m_bComplete = value;
            }
            get
            {
                return m_bComplete;
            }
        }
    }
}

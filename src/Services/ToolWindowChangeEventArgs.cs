/*
 * Event argument types: one pairs a tool window with its ToolChange kind, the other carries one
 * boolean; ToolWindowsServiceProvider raises them for tool list changes and around docking layout
 * loads.
 */
using System;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI.Services
{
    public class ToolWindowChangeEventArgs : EventArgs
    {
        public ToolWindowChangeEventArgs(ToolWindow tool, ToolChange tc)
        {
            m_tool = tool;
            m_tc = tc;
        }

        /// <summary>
        /// Null when the provider raises a Clear change.
        /// </summary>
        public ToolWindow Tool
        {
            get
            {
                return m_tool;
            }
        }

        public ToolChange Change
        {
            get
            {
                return m_tc;
            }
        }

        private readonly ToolWindow m_tool;
        private readonly ToolChange m_tc;
    }

    public class BoolStateChangeEventArgs : EventArgs
    {
        public bool Value { get; private set; }
        
        public BoolStateChangeEventArgs(bool value) : base()
        {
            Value = value;
        }
    }
}

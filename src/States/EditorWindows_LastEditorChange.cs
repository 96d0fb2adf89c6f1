using System;

using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.States
{
    /// <summary>
    /// Used to capture information about why the last editor change occured.
    /// The editor name (Editor specified in the Editor control), The old data and the new data for the
    /// edited business object as well as the operation that cause the editor change.
    /// </summary>
    [State]
    public class EditorWindows_LastEditorChange : ELDENIA.ADK.UI.States.StateBase
    {
        private string m_editorId;
        private BCObjectBase m_oldData;
        private BCObjectBase m_data;
        private EditorChangeAction m_action;

        /// <summary>
        /// For new records only
        /// </summary>
        /// <param name="editorId">The editor id.</param>
        /// <param name="data">The newly created record.</param>
        /// <param name="action">The operation performed.</param>
        public EditorWindows_LastEditorChange( string editorId, BCObjectBase data, EditorChangeAction action ) :
            this( editorId, null, data, action )
        {
        }
 
        /// <summary>
        /// Constructor for changed records or states.
        /// </summary>
        /// <param name="editorId">The editor id.</param>
        ///<param name="oldData">The old business object.</param>
        /// <param name="data">The newly modified business object.</param>
        /// <param name="action">The operation performed.</param>
        public EditorWindows_LastEditorChange(
            string editorId, BCObjectBase oldData, BCObjectBase data, EditorChangeAction action )      
        {
            this.m_editorId = editorId;
            this.m_oldData = oldData;
            this.m_data = data;
            this.m_action = action;
        }

        /// <summary>
        /// Gets the editor id.
        /// </summary>
        /// <value>The editor id.</value>
        public string EditorId
        {
            get { return m_editorId; }
        }

        /// <summary>
        /// Gets the old record.
        /// </summary>
        /// <value>The old record.</value>
        public BCObjectBase OldData
        {
            get { return m_oldData; }
        }

        /// <summary>
        /// Gets the new or modified record.
        /// </summary>
        /// <value>The data.</value>
        public BCObjectBase Data
        {
            get { return m_data; }
        }

        /// <summary>
        /// Gets the editor change action.
        /// </summary>
        /// <value>The editor change action.</value>
        public EditorChangeAction Action
        {
            get { return m_action; }
        }

        public override String ToString()
        {
            return this.m_editorId + ", Action:" + m_action.ToString();
        }
    }
}

/*
 * Holds the business object currently selected in the application, together with a record of which
 * window reported it. The tool-window constructor records the window's ID, and the editor-window
 * constructor records the editor's runtime class name. Either constructor leaves SenderID null
 * when it is given a null window. None builds an instance with a null object. CurrentValue looks
 * up the state stored under this type in CStateServiceProvider and casts it with "as", so it
 * yields null when the lookup returns null or a state of another type.
 */
using System;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI.States
{
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	[State]
	public class Application_CurrentObject : StateBusinessClass
	{
		#region Constructors

	    /// <summary>
	    /// Only None calls this, passing null. The sender type stays Undefined and no sender ID is
	    /// kept.
	    /// </summary>
	    protected Application_CurrentObject(BCBase bcObject) : base(bcObject) 
	    { 
            SenderType = SenderWindowType.Undefined; 
            SenderID = null;
	    }

        public Application_CurrentObject(BCBase bcObject, ToolWindow senderToolWindow) : base(bcObject) 
	    { 
            this.SenderType = SenderWindowType.ToolWindow;
            this.SenderID = (senderToolWindow != null) ? senderToolWindow.ID : null;
	    }

        public Application_CurrentObject(BCBase bcObject, EditorWindow senderEditorWindow) : base(bcObject) 
	    { 
            this.SenderType = SenderWindowType.EditorWindow;
            // Editors are identified by class name rather than by an instance ID, so two open
            // editors of the same class give the same SenderID.
            this.SenderID = (senderEditorWindow != null) ? senderEditorWindow.GetType().Name : null;
	    }

		#endregion
		#region Public Properties

        public SenderWindowType SenderType { get; private set; }
        public string SenderID { get; private set; }

        /// <summary>Property provides static Factory-Method for None instances</summary>
        /// <returns>Instance containing no data</returns>
        public static Application_CurrentObject None { get { return new Application_CurrentObject(null); } }

        /// <returns>Instance reference to singleton instance</returns>
        public static Application_CurrentObject CurrentValue { get { return CStateServiceProvider.Instance.GetState(typeof(Application_CurrentObject)) as Application_CurrentObject; } }

        /// <returns>True if no data passed</returns>
	    public bool IsNone { get { return Value == null; } }

        /// <returns>String representation of data type or null if IsNone</returns>
        public string ObjectType { get { return (this.IsNone) ? null : Value.UnderlyingData.GetType().Name; } }

        /// <returns>Instance reference cast to BCExplorerBase if possible, null if not or IsNone</returns>
	    public BCExplorerBase ExplorerValue { get { return Value as BCExplorerBase; } }

		#endregion
	}
}

using System;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Represents one editor window in the registry
    /// in the form as expected by the services.
    /// </summary>
    public class EditorWrapper
    {
        /// <summary>
        /// EditorWrapper's instance ID.
        /// </summary>
        private string m_id;
        /// <summary>
        /// Name of editor's class.
        /// </summary>
        private string m_class;
        /// <summary>
        /// Name of editor's assembly (without extension).
        /// </summary>
        private string m_assembly;
        /// <summary>
        /// Associated BOM data class.
        /// </summary>
        private string m_dataClass;
        /// <summary>
        /// Whether this wrapper is the default for its BOM data class.
        /// </summary>
        private bool m_default;
        /// <summary>
        /// Whether this editor window is to be shared 
        /// between multiple data objects.
        /// </summary>
        private bool m_shared;
        /// <summary>
        /// Allowed modes for the editor in the form of
        /// ES_READONLY and/or ES_READFULLCONTROL.
        /// </summary>
        private string[] m_modeRestrictions;
        /// <summary>
        /// Publisher of the editor window.
        /// </summary>
        private string m_PackageId;

        /// <summary>
        /// Conditional editor rule
        /// </summary>
        private string m_enableState;

        /// <summary>
        /// Sets up this wrapper.
        /// </summary>
        public EditorWrapper()
        {
            m_id = "";
            m_class = "";
            m_assembly = "";
            m_dataClass = "";
            m_default = m_shared = false;
            m_PackageId = "";
            // Null here, not an empty array, stands for an absent restriction list, and
            // ModeRestrictions hands it back as null.
            m_modeRestrictions = null;
            // The enable rule defaults to the expression text "true" rather than null, so
            // IsEnabled always has a rule to evaluate.
            m_enableState = "true";
        }

        /// <summary>
        /// Sets up this wrapper.
        /// </summary>
        public EditorWrapper(string id, string className, string assembly,
                             string dataClass, bool Default, bool shared,
                             string modeRestrictions, string PackageId, string enableState)
        {
            m_id = id;
            m_class = className;
            m_assembly = assembly;
            m_dataClass = dataClass;
            m_default = Default;
            m_shared = shared;
            if (modeRestrictions != null)
            {
                // Split does not trim, so "a, b" yields " b" with a leading space, and an empty
                // attribute yields one empty entry.
                m_modeRestrictions = modeRestrictions.Split(new char[] {','});
            }
            else
            {
                m_modeRestrictions = null;
            }
            m_PackageId = PackageId;
            m_enableState = enableState;
        }

        /// <summary>
        /// Creates EditorWrapper from a registry node of an editor.
        /// </summary>
        /// <param name="node">Node of an editor inside an AppPackage node.</param>
        /// <returns>EditorWrapper made from the node.</returns>
        public static EditorWrapper FromRegistryNode(CRegistryNode node)
        {
            // Boolean.Parse throws if "default" or "shared" is missing or is not "true"/"false".
            // The package ID is read from the node two levels above the editor node, so the editor
            // must sit at that depth under its AppPackage.
            return new EditorWrapper(
                node.Attributes["id"],
                node.Attributes["class"],
                node.Attributes["assembly"],
                node.Attributes["dataClass"],
                Boolean.Parse(node.Attributes["default"]),
                Boolean.Parse(node.Attributes["shared"]),
                node.Attributes["modeRestrictionsOfDefaultAssoc"],
                node.ParentNode.ParentNode.Attributes["id"],
                node.Attributes["enableState"]
                );
        }

        public string ID
        {
            get
            {
                return m_id;
            }
        }

        public string Class
        {
            get
            {
                return m_class;
            }
        }

        public string Assembly
        {
            get
            {
                return m_assembly;
            }
        }

        public string DataClass
        {
            get
            {
                return m_dataClass;
            }
        }

        public bool Default
        {
            get
            {
                return m_default;
            }
        }

        public bool Shared
        {
            get
            {
                return m_shared;
            }
        }

        public string[] ModeRestrictions
        {
            get
            {
                // Returns the wrapper's own array, so changes a caller makes to its entries show
                // up in this wrapper.
                return m_modeRestrictions;
            }
        }

        public string PackageId
        {
            get
            {
                return m_PackageId;
            }
        }

        public string EnableState
        {
            get
            {
                return m_enableState;
            }
        }

        /// <summary>
        /// Evaluates the rule (whether is enabled or otherwise)
        /// and returns the boolean result.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // The rule is evaluated again on every read, so the result can change between
                // reads.
                return ExpressionHelper.Evaluate(m_enableState, true, true, true);
            }
        }

    }
}

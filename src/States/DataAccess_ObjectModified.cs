/*
 * State carrying a modified business object together with how it changed: the modification type,
 * whether the update is complete, the changed property name and whether this is the last
 * notification. The type is fixed by the constructor, while the other three values can be changed
 * afterwards through setters.
 */
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.States
{
	[State]
	public class DataAccess_ObjectModified : StateBusinessClass
	{
        public const string PROPERTY_NAME = "Name";

		// members
		private bool m_CompleteUpdate;
		private ModificationType m_Type;
        private string m_changedProperty;
        private bool m_lastNotificationItem;

		/// <summary>
		/// Defaults: Update type, not complete, last notification, no changed property.
		/// </summary>
		public DataAccess_ObjectModified(BCBase oObjectRef) : base(oObjectRef)
		{
			m_CompleteUpdate			= false;
			m_Type						= ModificationType.Update;
            m_lastNotificationItem      = true;
            m_changedProperty           = null;
		}

		/// <summary>
		/// Unlike the other constructors, this one does not assign m_CompleteUpdate, so it keeps
		/// the field default of false.
		/// </summary>
		public DataAccess_ObjectModified(BCBase oObjectRef, ModificationType type) : base(oObjectRef)
		{
			m_Type					= type;
            m_lastNotificationItem  = true;
            m_changedProperty       = null;
		}

		public DataAccess_ObjectModified(BCBase oObjectRef, ModificationType type, bool completeUpdate) : base(oObjectRef)
		{
			m_CompleteUpdate		= completeUpdate;
			m_Type					= type;
            m_lastNotificationItem  = true;
            m_changedProperty       = null;
		}

		public ModificationType Type
		{
			get
			{
				return m_Type;
			}
		}

		public bool CompleteUpdate
		{
			get
			{
				return m_CompleteUpdate;
			}
			set
			{
				m_CompleteUpdate = value;
			}
		}

		/// <summary>
		///	Information about currently changed item
		/// </summary>
		public override string ToString()
		{
			// Example: an object with ID "A" and an Update modification gives "A, type='Update',
			// complete=False"; a null Value prints "Null".
			return (Value != null ? Value.ID : "Null") + ", type='" + m_Type.ToString() + "', complete=" + m_CompleteUpdate.ToString();
		}

        /// <summary>
        /// Flag indicating whether represented event was fired at the end of transaction or not
        /// </summary>
        public bool LastNotificationItem
        {
            get { return m_lastNotificationItem; }
            set { m_lastNotificationItem = value; }
        }

        /// <summary>
        /// Name of changed property
        /// </summary>
        public string ChangedProperty
        {
            get { return m_changedProperty; }
            set { m_changedProperty = value; }
        }

    }
}

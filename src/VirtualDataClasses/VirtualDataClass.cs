/*
 * Abstract base that wraps a related data object behind an artificial ID. The constructor calls
 * InitVirtualDataClassID, which builds the ID from "VDC#", the class's full type name, "#ID" and
 * the related object's public ID property, read by reflection. GetRelatedDataObjectID and
 * GetVirtualDataClassName take such an ID apart again. Dispose and the finalizer both go through
 * VDCDispose, which runs the overridable Dispose(bool) and marks the object disposed even when
 * that call throws. VDCStartUpScreenObject is a subclass with a fixed name and a bare type-name
 * ID. It reads and writes the start-up preference.
 */
using System;
using ELDENIA.ADK.UI.Data;
using System.Reflection;
using ELDENIA.DataStore.Engine;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.VirtualDataClasses
{
    /// <summary>
    /// Base class of virtual data classes. Serves to pass the virtual data objects past the Winear loop
    /// </summary>
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	public abstract class VirtualDataClass : IMember, IDataDisposable, IDisposable
    {
        /// <summary>
        /// Ends the class part of an ID and starts the related object's ID. Both static parsers
        /// search for it.
        /// </summary>
        public const string RELATED_DATA_OBJECT_ID_SEPARATOR = "#ID";
        public const string ID_PREFIX = "VDC#";

        protected object m_RelatedDataObject;

        protected string m_ID;
        protected string m_RelatedDataObjectID;

        protected bool m_IsValid;
        private bool m_IsDisposed;

        #region Constructors
        protected VirtualDataClass(object oRelatedDataObject)
        {
            this.m_RelatedDataObject = oRelatedDataObject;
            // This virtual call runs before a subclass constructor body, so an override may rely
            // only on fields set in this base.
            InitVirtualDataClassID();
        }

        ~VirtualDataClass()
        {
            // Runs only when Dispose was not called, because Dispose suppresses finalization. It
            // passes disposing as false.
            VDCDispose(false);
        }
        #endregion

        #region IDataDisposable implementation
        public virtual bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        protected virtual void Dispose(bool disposing)
        {
            /*	virtual empty protected dispose method	*/
        }

        private void VDCDispose(bool disposing)
        {
            try
            {
                this.Dispose(disposing);
            }
            finally
            {
                // Set in finally so that IsDisposed turns true even if an override of
                // Dispose(bool) throws.
                this.m_IsDisposed = true;
            }
        }

        public void Dispose()
        {
            VDCDispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
        #region Public Properties

        protected virtual void InitVirtualDataClassID()
        {
            m_IsValid = true;
            try
            {
                // Set before the reflection call. For a class Foo.Bar whose related ID is "42",
                // the result is "VDC#Foo.Bar#ID42". If the lookup fails, the ID stays
                // "VDC#Foo.Bar#ID".
                m_ID = (ID_PREFIX + this.GetType().FullName + RELATED_DATA_OBJECT_ID_SEPARATOR);
                if (m_RelatedDataObject != null)
                {
                    m_RelatedDataObjectID =
                        (string)m_RelatedDataObject.GetType().InvokeMember("ID", BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.Public,
                        null, m_RelatedDataObject, new object[] {});

                    m_ID += m_RelatedDataObjectID;
                }
            }
            catch
            {
                // Catches any failure, such as a missing ID property or a non-string result.
                // m_IsValid stays true.
                m_RelatedDataObjectID = null;
            }
        }
        /// <summary>
		/// VDC artificial ID.
		/// Value returned is composed of the type name of the VDC and ID of the underlying data object this VDC wraps.
		/// </summary>
		public virtual string ID
		{
			get
			{
				return m_ID;
			}
		}

		/// <summary>
		/// VDC artificial name.
		/// Value returned by default represents the value of the RDO's Name property.
		/// </summary>
		public virtual string Name
		{
			get
			{
				string name = "";
				try
				{
					// If Remove has cleared the related object, GetType throws here. The error is
					// reported and an empty name is returned.
					name = (string)m_RelatedDataObject.GetType().InvokeMember("Name", BindingFlags.Instance|BindingFlags.GetProperty|BindingFlags.Public,
						null, m_RelatedDataObject, new object[]{});
				}
				catch (Exception e)
				{
                    CReports.ReportError(e);
				}
				return name;
			}
		}

		/// <summary>
		/// VDC's true underlying data object this VDC represents.
		/// Value returned by default is the values supplied by the constructor,
		/// but meant to be always supplied externally!
		/// </summary>
		public virtual object RelatedDataObject
		{
			get
			{
				return this.m_RelatedDataObject;
			}
		}

		public bool IsValid
		{
			get
			{
				return this.m_IsValid;
			}
		}

		public virtual bool IsUsed
		{
			get
			{
				return false;
			}
		}

		public virtual string[] IsUsedBy
		{
			get
			{
				return null;
			}
		}

		public virtual object Owner
		{
			get
			{
				return null;
			}
		}

		public virtual object Root
		{
			get
			{
				return null;
			}
		}
		#endregion


		#region Public Methods
		public virtual void Remove()
		{
			// Only the object reference and validity flag are cleared. ID and RelatedDataObjectID
			// keep their old values.
			this.m_RelatedDataObject = null;
			this.m_IsValid = false;
		}
		#endregion

		#region Static Methods and Properties
		public string RelatedDataObjectID
		{
			get
			{
				return this.m_RelatedDataObjectID;
			}
		}

        public static string GetRelatedDataObjectID(string vdcID)
        {
            string relatedDataObjectID = null;
            // "VDC#Foo.Bar#ID42" gives "42". "VDC#Foo.Bar#ID", with nothing after the separator,
            // gives null. An ID without "#ID" throws.
            int indexSeparator = vdcID.IndexOf(RELATED_DATA_OBJECT_ID_SEPARATOR);
            if (indexSeparator > -1)
            {
                int startID = indexSeparator + RELATED_DATA_OBJECT_ID_SEPARATOR.Length;
                if (startID < vdcID.Length)
                {
                    relatedDataObjectID = vdcID.Substring(startID);
                }
            }
            else
            {
                throw new Exception("Method GetRelatedDataObjectID failed. ID='" + vdcID + "' isn't valid virtual data class ID");
            }
            return relatedDataObjectID;
        }

        public static string GetVirtualDataClassName(string vdcID)
        {
            string vdcName = null;
            int indexPrefix = vdcID.IndexOf(ID_PREFIX);
            int indexSeparator = vdcID.IndexOf(RELATED_DATA_OBJECT_ID_SEPARATOR);
            int startName = ID_PREFIX.Length;
            // Needs the prefix at index 0 and a non-empty name before the separator.
            // "VDC#Foo.Bar#ID42" gives "Foo.Bar", and anything else throws.
            if (indexPrefix == 0 && indexSeparator > startName)
            {
                vdcName = vdcID.Substring(startName, indexSeparator - startName);
            }
            if (vdcName == null)
            {
                throw new Exception("Method GetVirtualDataClassName failed. ID='" + vdcID + "' isn't valid virtual data class ID");
            }
            return vdcName;
        }

		#endregion
	}

	/// <summary>
	/// Stores the screen displayed as the Start Page
	/// </summary>
	public class VDCStartUpScreenObject : VirtualDataClass
	{
	    private const string HARDCODED_NAME = "Start Page";
	
		public VDCStartUpScreenObject() : base(null)
		{
		}

		protected override void InitVirtualDataClassID()
		{
			m_IsValid = true;
			// The ID is the bare class name, with no prefix or separator, so both static parsers
			// throw on it.
			m_ID = this.GetType().Name;
		}

		public override string Name
		{
			get
			{
				return HARDCODED_NAME;
			}
		}

		public bool AutoStart
		{
			get
			{
				bool bAutoStart = false;
				try
				{
					object obj = UI.Services.CUserPreferencesService.Instance.GetOptionItem(
                        "Environment/Settings/AtStartup");
					// The comparison ignores case. Any other value, or a failed lookup that is
					// caught and reported, leaves the result false.
					bAutoStart = String.Compare(obj.ToString(), "Show Start Page", true) == 0;
				}
				catch (Exception e)
				{
					CReports.ReportError(new Exception("Class '" + GetType().Name + "' failed to restore user preference item 'Environment/Settings/AtStartup'\n" + e.Message));
				}
				return bAutoStart;
			}
			set
			{
				try
				{
					// Writes one of two fixed values, so false always becomes "Show Empty
					// Environment".
					CUserPreferencesService.Instance.SetOptionItem(
                        "Environment/Settings/AtStartup", value ? "Show Start Page" : "Show Empty Environment");
				}
				catch (Exception e)
				{
					CReports.ReportError(new Exception("Class '" + GetType().Name + "' failed to update user preference item 'Environment/Settings/AtStartup'\n" + e.Message));
				}
			}
		}
	}
}

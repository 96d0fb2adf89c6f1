/*
 * State recording a document's edit mode together with the type and ID of the package it belongs
 * to; all three values are fixed at construction.
 */
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.States
{
	[State(typeof(DocumentEditModeEditor))]
	public class DataAccess_DocumentEditMode : StateBase
	{
		// members --------------------------------------------
		private EditMode m_Mode;
		private PackageType m_PackageType;
		private string m_PackageID;

		public DataAccess_DocumentEditMode(PackageType packageType, string packageID, EditMode mode)
		{
			m_Mode = mode;
			m_PackageType = packageType;
			m_PackageID = packageID;
		}

		public EditMode Value
		{
			get
			{
				return m_Mode;
			}
		}

		public string PackageID
		{
			get
			{
				return m_PackageID;
			}
		}

		public PackageType PackageType
		{
			get
			{
				return m_PackageType;
			}
		}

		public override string ToString()
		{
			// Joins type, ID and mode with colons and prints "Undefined" for a null ID, e.g.
			// "Document:Undefined:Undefined" for the initial state the data access service sets.
			return m_PackageType.ToString() + ":" + (m_PackageID != null ? m_PackageID : "Undefined") + ":" + m_Mode.ToString();
		}
	}
}

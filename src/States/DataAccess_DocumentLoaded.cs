/*
 * Boolean loaded flag that also records the package type and package ID it refers to, both set
 * once in the constructor.
 */
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.States
{
	[State]
	public class DataAccess_DocumentLoaded : StateBoolean
	{
		private string m_PackageID;
		private PackageType m_PackageType;

		public DataAccess_DocumentLoaded(PackageType packageType, string packageID, bool bValue) : base(bValue)
		{
            m_PackageID = packageID;
            m_PackageType = packageType;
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
			// Same colon format as the edit mode state, with the boolean's own text as the last
			// part.
			return m_PackageType.ToString() + ":" + (m_PackageID != null ? m_PackageID : "Undefined") + ":" + base.ToString();
		}
	}
}

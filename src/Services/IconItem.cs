/*
 * Pairs a PictureItem with the id of the package that supplied it; Key and Value read the
 * picture's key and image-list index.
 */
namespace ELDENIA.ADK.UI.Services
{
	public class IconItem
	{
		protected PictureItem m_picItem;
		protected string m_packageId;

		public IconItem(PictureItem pi, string packageId)
		{
			m_picItem = pi;
			m_packageId = packageId;
		}

		public string Key
		{
			get
			{
				return m_picItem.Key;
			}
		}

		public string PackageId
		{
			get
			{
				return m_packageId;
			}
		}

		public int Value
		{
			get
			{
				return m_picItem.Index;
			}
		}

		public PictureItem PictureItem
		{
			get
			{
				return m_picItem;
			}
		}
	}
}

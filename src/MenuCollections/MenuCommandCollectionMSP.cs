/*
 * Subclass of MenuCommandCollection that adds no members beyond a public parameterless
 * constructor.
 */
using System.Windows.Forms;
using ComCtrlsNet.MenuCollections;
using ELDENIA.ADK.UI;

namespace ELDENIA.ADK.UI.MenuCollections
{
	public class MenuCommandCollectionMSP : MenuCommandCollection
	{
		// constructor
		public MenuCommandCollectionMSP()
		{
		}
	}
}

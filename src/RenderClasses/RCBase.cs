using ELDENIA.ADK.UI.BusinessClasses;

namespace ELDENIA.ADK.UI.RenderClasses
{
	public class RCBase
	{
		public RCBase(BCExplorerBase businessClass, BusinessClasses.IconDisplayFormat iconFormat, bool updateImmediately, object sender) { }
	}
}


namespace ELDENIA.ADK.UI.Toolbox
{
	/// <summary>
	/// This class has no members, so its instances carry no state.
	/// </summary>
	public class ToolboxGroup
	{
	}
}

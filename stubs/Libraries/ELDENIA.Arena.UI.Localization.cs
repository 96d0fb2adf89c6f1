// Stand-in for the host's localisation strings (ELDENIA.Arena.UI.Localization).
namespace ELDENIA.Arena.UI.Localization
{
	public static class Resources
	{
		public static string DocumentDataAccessPort_Converting
		{
			get { return "Converting"; }
		}
	}
}

namespace ELDENIA.ADK.UI.Services
{
	using ELDENIA.ADK.UI;

	/// <remarks>
	/// <para>Sizes for bitmaps to be used as part of the service PictureServices and all related task within the PictureServices classes</para>
	/// <para>Sizes are convenience enumerations for matching get/set method calls when populating bitmap collections and retrieving values out of bitmap collections.</para>
	/// </remarks>
	public enum PictureSize
	{
		/// <summary>
		/// Starts at 1, so 0 is not a named size and a default PictureSize matches none.
		/// </summary>
		ps16x16 = 1,
		ps24x16 = 2,
		ps32x16 = 3,
		ps32x32 = 4
	}
}

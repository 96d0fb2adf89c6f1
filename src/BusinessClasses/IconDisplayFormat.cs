namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <remarks>
	/// IconDisplayFormat provides for the storing of all icons that need to be displayed for a status type.	<para/>
	/// </remarks>
	public enum IconDisplayFormat
	{
		/// <summary>
		/// Starts at 0, while the matching PictureSize values start at 1, so don't cast between
		/// them.
		/// </summary>
		w16h16,		//16x16 icon or smaller size icons
		w24h16,		//24x16 icon
		w32h16		//32x16 icon
	}
}


namespace ELDENIA.ADK.UI.Registration
{
	public enum DocumentExtensionCategory
	{
		/// <summary>
		/// Undefined and Unknown share 0, so they compare equal and parse to the same value.
		/// </summary>
		Undefined = 0,
		Unknown = 0,
		Native = 1,
		Foreign = 2,
		Integration = 3,
	}

	public enum DriverType
	{
		Forms = 0,
	}

	public enum IconType
	{
		M16x16 = 0,
		M32x32 = 1,
	}

	public enum MenuItemMergeType
	{
		Add = 0,
		Merge = 1,
	}

	public enum ResourceFileType
	{
		LOOSE = 0,
		EMBEDDEDRESOURCE = 1,
	}

	public enum ServiceStartup
	{
		Default = 0,
		Automatic = 1,
		/// <summary>
		/// Auto is a second name for Automatic (1); ToString of the value may give either name.
		/// </summary>
		Auto = 1,
		AutoOnCreate = 2,
		Application = 3,
		BeforeMain = 4,
		Independent = 5,
		Initialize = 6,
		Load = 7,
		OnActivate = 8,
		OnApplicationInitialize = 9,
		OnCreateAppHost = 10,
	}
}

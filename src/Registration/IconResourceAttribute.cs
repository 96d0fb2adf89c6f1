using System;

namespace ELDENIA.ADK.UI.Registration
{
	/// <summary>
	/// An icon that a package assembly carries: its ID, size and bitmap file.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class IconResourceAttribute : Attribute
	{
		/// <summary>
		/// Put on the assembly once per icon, because AllowMultiple is on. The type gives the size,
		/// 16x16 or 32x32.
		/// </summary>
		public IconResourceAttribute(string id, IconType type, string fileName)
		{
			ID = id;
			Type = type;
			FileName = fileName;
		}

		public string ID { get; private set; }
		public IconType Type { get; private set; }
		public string FileName { get; private set; }
	}
}

/*
 * Holds the name, description, optional category and value of one extra property that a document
 * can show.
 */
namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	/// Summary description for CustomPropertyInfo.
	/// </summary>
	public struct CustomPropertyInfo
	{
		public string Name;
		public string Description;
		public string Category;
		public string Value;

		public CustomPropertyInfo(string name, string description, string value)
		{
			Name = name;
			Description = description;
			Value = value;
			// With this constructor the category is left null.
			Category = null;
		}

        public CustomPropertyInfo(string name, string description, string category, string value)
        {
            Name = name;
            Description = description;
            Value = value;
            Category = category;
        }

		/// <summary>
		/// Always true, whatever the contents.
		/// </summary>
		public bool ReadOnly
		{
			get
            { 
                return true;
            }
		}
	}
}

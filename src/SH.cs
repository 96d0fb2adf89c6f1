namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Provides some string helper functions.
	/// </summary>
	public class SH
	{
		/// <summary>
		/// Checks if the string is null or empty.
		/// </summary>
		/// <param name="text">The string to check.</param>
		/// <returns>True if the string is empty or null, otherwise false.</returns>
		public static bool IsEmpty(string text)
		{
			// Whitespace-only text such as " " is not empty; only null or zero-length strings
			// count.
			if (text == null || text == "")
				return true;
			return false;
		}

		/// <summary>
		/// Checks if the string exists in the array given.
		/// </summary>
		/// <param name="array">A collection of strings to check againsts.</param>
		/// <param name="str">The string to check.</param>
		/// <returns>True if the string is a member of the array, otherwise false.</returns>
		public static bool IsInArray(string[] array, string str)
		{
			if(array != null)
				foreach(string member in array)
					if (member == str)
						return true;
			return false;
		}
	}
}

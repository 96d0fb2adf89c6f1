namespace ELDENIA.ADK.UI.Services
{
	using System;
	using ELDENIA.ADK.UI;
	using ELDENIA.ADK.UI.BusinessClasses;

	/// <summary>
	/// 	DataType indicates the native type of data that is represented in the collection.	<para/>
	///	<para>String -- string type; Bool -- boolean type; Integer -- integer type</para>
	/// </summary> 
	public enum OptionItemDataType
	{
		/// <summary>
		/// String is 0, so an unset data type reads as String.
		/// </summary>
		String,
		Bool,
		Integer
	}
	public enum OptionItemDataSource
	{
		/// <summary>
		/// LocalSettings is 0, so an unset source reads as local settings.
		/// </summary>
		LocalSettings,
		External
	}

	/// <summary>
	/// Event handler for updates of a group of option items.
	/// </summary>
	public delegate void OptionItemsGroupUpdatedHandler(object sender, OptionItemsGroupUpdatedArguments args);
}

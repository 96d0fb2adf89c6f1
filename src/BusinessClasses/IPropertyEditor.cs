namespace ELDENIA.ADK.UI.BusinessClasses
{
	using System;
	
	/// <summary>
	/// Provides a delegate so clients can notify the documents to refresh content.
	/// </summary>
	public interface IPropertyEditor : IDisposable
	{
		/// <summary>
		/// Uses the custom PropertyChangedHandler, not the System.ComponentModel handler, so
		/// subscribers receive PropertyChangedArgs.
		/// </summary>
		event PropertyChangedHandler PropertyChanged;
		event EventHandler RefreshContent;
		event EventHandler NameChanged;

		BCBase DataObject
		{
			get;
		}

		void OnRefreshContent();
		void OnPropertyChanged(System.ComponentModel.PropertyDescriptor propertyDescriptor, System.ComponentModel.PropertyDescriptor parentPropertyDescriptor);

		string DisplayName
		{
			get;
		}

		string HelpTopic
		{
			get;
		}
	}
}

#region Usings

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Registration;
using System.Resources;
using ELDENIA.ADK.UI.Services;
#endregion

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Summary description for NewDialogExtensionControl.
	/// </summary>
	public class NewDialogExtensionControl : System.Windows.Forms.UserControl
	{
		#region Member Variables (2)

		private NewDialogCustomExtension m_dialogCE;
		private System.ComponentModel.Container components = null;

		#endregion Member Variables

		#region Constructors (2)

		/// <summary>
		/// NewDialogExtensionControl Constructor
		/// </summary>
		public NewDialogExtensionControl()
		{			
			InitializeComponent();
		}

		/// <summary>
		/// The parameterless constructor leaves CustomExtension null, so subclasses that read it
		/// must allow for null.
		/// </summary>
		public NewDialogExtensionControl(NewDialogCustomExtension extension)
		{			
			InitializeComponent();

			m_dialogCE = extension;
		}

		#endregion Constructors

		#region Methods (3) 

		// Protected Methods (1) 

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		// Private Methods (1) 

		private void InitializeComponent()
		{
			// 
			// NewDialogExtensionControl
			// 
			this.Name = "NewDialogExtensionControl";
			this.Size = new System.Drawing.Size(416, 24);

		}

		// Internal Methods (1) 

		/// <export_doc>true</export_doc>
		internal void _NameChangedInternal()
		{
			// Lets code in this assembly invoke the protected OnNameChanged hook that subclasses
			// override.
			this.OnNameChanged();
		}

		// Protected Methods (2) 

		protected virtual void OnNameChanged()
		{
		}


		#endregion Methods

		#region Properties (3) 

		public NewDialogCustomExtension CustomExtension
		{
			get
			{
				return m_dialogCE;
			}
		}

		/// <summary>
		/// Refreshes the data context by refreshing the controls to reflect the
		/// information in the current document
		/// </summary>
		public virtual void RefreshDataContext()
		{
			// The base does nothing; subclasses override it to reload their controls from
			// CustomExtension.CurrentDocument.
			return;
		}

		/// <summary>
		/// Validates the data based on the dialog result, i.e. validate Cancel
		/// </summary>
		/// <returns>true if all data is valid, false if no</returns>
		public virtual bool ValidateData( System.Windows.Forms.DialogResult result)
		{
			// The default accepts every result; overrides return false to reject the data for the
			// given dialog result.
			return true;
		}
		#endregion Properties
	}
}

/*
 * Presents a drop-down list of location strings and keeps it in step with the Location of the
 * custom extension's current document. RefreshDataContext fills the list from GetLocationItems and
 * selects either the document's location or the DefaultLocationItem index. Each selection change
 * then flows through OnLocationSelectedIndexChanged, which writes the chosen text back to the
 * document and notifies the extension. Subclasses can override the item source, the default index
 * and the change handling.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Registration;


#endregion

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// User control containing a standard Library/New Files control pair
	/// </summary>
	public class ComboExtension : ELDENIA.ADK.UI.NewDialogExtensionControl
	{
		#region Designer generated controls

		private System.Windows.Forms.ComboBox cbLocation;
	
		#endregion

		private string[]	m_comboItems;
		private int		m_comboDefault;

		#region Member Variables (1) 

		private System.ComponentModel.IContainer components = null;

		#endregion Member Variables

		#region Constructors (2) 

		public ComboExtension(NewDialogCustomExtension extension) : base(extension)
		{			
			InitializeComponent();
		}

		/// <summary>
		/// Items and the default index are only stored here, and RefreshDataContext fills the list
		/// later. With the other constructor both stay unset, so GetLocationItems returns null and
		/// refreshing leaves the list as it is.
		/// </summary>
		public ComboExtension(NewDialogCustomExtension extension, string[] items, int selectedItem) : base(extension)
		{			
			InitializeComponent();

			m_comboItems = items;
			m_comboDefault = selectedItem;
		}

		#endregion Constructors

		#region Methods (8) 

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
		
		// Private Methods (2) 

		private void InitializeComponent()
		{
			this.cbLocation = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// cbLocation
			// 
			this.cbLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLocation.Location = new System.Drawing.Point(0, 2);
			this.cbLocation.Name = "cbLocation";
			this.cbLocation.Size = new System.Drawing.Size(416, 21);
			this.cbLocation.TabIndex = 12;
			this.cbLocation.SelectedIndexChanged += new System.EventHandler(this.cbLocation_SelectedIndexChanged);
			// 
			// ComboExtension
			// 
			this.Controls.Add(this.cbLocation);
			this.Name = "ComboExtension";
			this.ResumeLayout(false);

		}
		
		private void cbLocation_SelectedIndexChanged(object sender, System.EventArgs e) {
			this.OnLocationSelectedIndexChanged();
		}
		
		// Public Methods (1) 

		/// <summary>
		/// Refreshes the data context by refreshing the controls to reflect the
		/// information in the current document
		/// </summary>
		public override void RefreshDataContext()
		{
			if ( CustomExtension.CurrentDocument != null ) 
			{
				string[] items = GetLocationItems();
				if ( items != null ) 
				{
					cbLocation.Items.Clear();
					cbLocation.Items.AddRange(items);
				
					if ( CustomExtension.CurrentDocument.Location != null ) 
						cbLocation.SelectedItem = CustomExtension.CurrentDocument.Location;
					else {
						// Selecting the default raises SelectedIndexChanged, which copies that
						// item's text into the document's Location and reports it. An index
						// outside the list makes the ComboBox throw.
						cbLocation.SelectedIndex = DefaultLocationItem;
					}
				}
			}
			else
			{
				cbLocation.Text = "";
				cbLocation.Items.Clear();
			}				
			return;
		}

		#endregion Methods

		#region Properties (1) 

				///Retrieves the items for the combo box.
		protected virtual string[] GetLocationItems() 
		{
			return this.m_comboItems;
		}

		protected virtual int DefaultLocationItem
		{
			get { return m_comboDefault; }
		}

		#endregion Properties

		protected virtual void OnLocationSelectedIndexChanged() 
		{
			// Because of this comparison, re-selecting the document's own location, as
			// RefreshDataContext does, changes nothing and sends no notification.
			if ( CustomExtension.CurrentDocument != null && (CustomExtension.CurrentDocument.Location != 
				LocationComboBox.Text) ) 
			{
				CustomExtension.CurrentDocument.Location = LocationComboBox.Text;
				CustomExtension.OnLocationChange( CustomExtension.CurrentDocument.Location );
			}
		}
		protected ComboBox LocationComboBox 
		{
			get { return this.cbLocation; }
		}
	}
}

/*
 * A dialog extension control that edits a document location through a text box and a "..." browse
 * button. RefreshDataContext copies the current document's location into the box, may set the OK
 * button from the document's Enabled flag, and enables both controls only when GetBrowseDialog
 * returns a dialog. Typing, or picking a path in the browse dialog, goes through TextChanged into
 * OnLocationTextChanged, which writes the text back to the document and notifies the extension.
 * ValidateData checks the text for illegal characters when the dialog closes with OK.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Docs = ELDENIA.DataStore;

using ELDENIA.ADK.UI.Dialogs;

namespace ELDENIA.ADK.UI
{
	public class ThreeDotsEditExtension : NewDialogExtensionControl
	{
		/// <summary>
		/// Stays null when the single-argument constructor is used, which leaves both controls
		/// disabled unless a subclass overrides GetBrowseDialog.
		/// </summary>
		private CommonDialogEx m_browseDialog;
		private System.Windows.Forms.TextBox ebLocation;
		private System.Windows.Forms.Button btnBrowse;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
  
		[Obsolete("Do not use this constructor. For VS.NET designer use only.", true)]
		public ThreeDotsEditExtension()
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public ThreeDotsEditExtension(NewDialogCustomExtension extension)
			: base(extension)
		{
			InitializeComponent();
		}

		public ThreeDotsEditExtension(NewDialogCustomExtension extension, CommonDialogEx browseDialog)
			: base(extension)
		{
			InitializeComponent();
			m_browseDialog = browseDialog;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing && ( components != null ) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ebLocation = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ebLocation
			// 
			this.ebLocation.Location = new System.Drawing.Point(0, 2);
			this.ebLocation.Name = "ebLocation";
			this.ebLocation.Size = new System.Drawing.Size(384, 20);
			this.ebLocation.TabIndex = 12;
			this.ebLocation.Text = "";
			this.ebLocation.TextChanged += new System.EventHandler(this.ebLocation_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.btnBrowse.Location = new System.Drawing.Point(392, 0);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(24, 24);
			this.btnBrowse.TabIndex = 11;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// ThreeDotsEditExtension
			// 
			this.Controls.Add(this.ebLocation);
			this.Controls.Add(this.btnBrowse);
			this.Name = "ThreeDotsEditExtension";
			this.ResumeLayout(false);
		}
		#endregion

		protected TextBox LocationTextBox
		{
			get { return ebLocation; }
		}

		protected Button BrowseButton
		{
			get { return btnBrowse; }
		}

		public override void RefreshDataContext()
		{
			if ( CustomExtension.CurrentDocument != null )
			{
				ebLocation.Text = CustomExtension.CurrentDocument.Location;
				// The OK button is changed only when both name and location are non-empty;
				// otherwise its state is left untouched.
				if ((CustomExtension.CurrentDocument.Name != null) && (CustomExtension.CurrentDocument.Name != "") &&
					(ebLocation.Text != null) && (ebLocation.Text != ""))
					CustomExtension.OKButton.Enabled = CustomExtension.CurrentDocument.Enabled;
			}
			else
				ebLocation.Text = ""; 
			RefreshBrowseButton();
		}

        protected virtual void RefreshBrowseButton()
		{
			if ( GetBrowseDialog() == null )
			{
				btnBrowse.Enabled = false;
				ebLocation.Enabled = false;
				return;
			}

			btnBrowse.Enabled = true;
			ebLocation.Enabled = true;
		}

		protected virtual CommonDialogEx GetBrowseDialog()
		{
			return m_browseDialog;
		}

		protected virtual void OnLocationTextChanged()
		{
			// The comparison skips the write-back and notification when the text already matches,
			// such as right after RefreshDataContext copies the location in.
			if( CustomExtension.CurrentDocument != null && CustomExtension.CurrentDocument.Location != LocationTextBox.Text )
			{
				CustomExtension.CurrentDocument.Location = LocationTextBox.Text;
				CustomExtension.OnLocationChange( CustomExtension.CurrentDocument.Location );
			}
		}

		protected virtual void OnBrowseButtonClicked()
		{
			CommonDialogEx dlg = GetBrowseDialog();
			if ( dlg != null )
			{
				DialogResult result = dlg.ShowDialog();
				if ( result == DialogResult.OK )
				{
					// Setting Text raises TextChanged, so the chosen path reaches the document
					// through OnLocationTextChanged.
					LocationTextBox.Text = dlg.Result;
				}
			}
		}

		private void ebLocation_TextChanged(object sender, EventArgs e)
		{
			OnLocationTextChanged();
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			OnBrowseButtonClicked();
		}

		public override bool ValidateData(DialogResult result)
		{
			bool check		= true;
			string errMessage = null;
			// Any result other than OK, and an empty location, pass validation.
			if (result == DialogResult.OK)
			{
				if (LocationTextBox.Text != null && LocationTextBox.Text != String.Empty)
				{
					if (CommonDialogEx.CheckForUseOfIllegalCharacters(LocationTextBox.Text, out errMessage))
						check = false;
				}
				
				// The warning is shown whenever the character check produced a message, even if
				// the check itself returned false.
				if (errMessage != null)
					CReports.ReportInfo(errMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return check;
		}
	}
}

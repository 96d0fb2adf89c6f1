using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Dialogs;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// The New dialog (File/New and the Start Page): lists the document types that each package's
	/// NewDialogCustomExtension (registry documentManagement/newDialogExtension) offers, takes the name and
	/// location of the new document, validates them and creates the document.
	/// </summary>
	public class NewDialog : Form, IDocumentDialog, IStartUpScreenDialog
	{
		#region Fields

		public TextBox ebName;
		public Button btnOK;
		public Label lblLocation;
		public CheckBox chkDocDir;
		private Button btnCancel;
		private Label lblTypes;
		private Label lblName;
		private Label lblDescription;
		private GroupBox grpDescription;
		private ListView lvTypes;
		private Panel pnlLocation;

		private readonly Dictionary<DocumentItem, NewDialogCustomExtension> m_Extensions = new Dictionary<DocumentItem, NewDialogCustomExtension>();
		private bool m_ShowTypesDescriptions = true;
		private string m_FilePath;

		#endregion

		public NewDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lblTypes = new Label();
			this.lvTypes = new ListView();
			this.grpDescription = new GroupBox();
			this.lblDescription = new Label();
			this.lblName = new Label();
			this.ebName = new TextBox();
			this.lblLocation = new Label();
			this.pnlLocation = new Panel();
			this.chkDocDir = new CheckBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.grpDescription.SuspendLayout();
			this.SuspendLayout();
			this.lblTypes.Location = new System.Drawing.Point(8, 8);
			this.lblTypes.Size = new System.Drawing.Size(416, 16);
			this.lblTypes.Text = "Document types:";
			this.lvTypes.Location = new System.Drawing.Point(8, 26);
			this.lvTypes.Size = new System.Drawing.Size(416, 150);
			this.lvTypes.MultiSelect = false;
			this.lvTypes.HideSelection = false;
			this.lvTypes.SelectedIndexChanged += new EventHandler(this.lvTypes_SelectedIndexChanged);
			this.grpDescription.Location = new System.Drawing.Point(8, 180);
			this.grpDescription.Size = new System.Drawing.Size(416, 48);
			this.grpDescription.Text = "Description";
			this.grpDescription.Controls.Add(this.lblDescription);
			this.lblDescription.Location = new System.Drawing.Point(8, 16);
			this.lblDescription.Size = new System.Drawing.Size(400, 28);
			this.lblName.Location = new System.Drawing.Point(8, 234);
			this.lblName.Size = new System.Drawing.Size(416, 16);
			this.lblName.Text = "Name:";
			this.ebName.Location = new System.Drawing.Point(8, 252);
			this.ebName.Size = new System.Drawing.Size(416, 20);
			this.ebName.TextChanged += new EventHandler(this.ebName_TextChanged);
			this.lblLocation.Location = new System.Drawing.Point(8, 278);
			this.lblLocation.Size = new System.Drawing.Size(416, 16);
			this.lblLocation.Text = "Location:";
			this.pnlLocation.Location = new System.Drawing.Point(8, 296);
			this.pnlLocation.Size = new System.Drawing.Size(416, 24);
			this.chkDocDir.Location = new System.Drawing.Point(8, 326);
			this.chkDocDir.Size = new System.Drawing.Size(416, 20);
			this.chkDocDir.Text = "Create directory for document";
			this.chkDocDir.CheckedChanged += new EventHandler(this.chkDocDir_CheckedChanged);
			this.btnOK.Location = new System.Drawing.Point(268, 354);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Location = new System.Drawing.Point(349, 354);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 386);
			this.Controls.AddRange(new Control[] { this.lblTypes, this.lvTypes, this.grpDescription, this.lblName, this.ebName, this.lblLocation, this.pnlLocation, this.chkDocDir, this.btnOK, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "New";
			this.grpDescription.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The selected document type, with the name and location given for the new document.
		/// </summary>
		public DocumentItem Document
		{
			// Tag holds the DocumentItem that FillTypes attached.
			get { return lvTypes.SelectedItems.Count > 0 ? (DocumentItem)lvTypes.SelectedItems[0].Tag : null; }
		}

		public bool ShowTypesDescriptions
		{
			get { return m_ShowTypesDescriptions; }
			set { grpDescription.Visible = m_ShowTypesDescriptions = value; }
		}

		public DialogType DialogType
		{
			get { return DialogType.NewDocument; }
		}

		public string DialogLabel
		{
			get { return CServiceManager.Instance.ApplicationResourceReader.GetString("", "NewDialog.DialogLabel"); }
		}

		public string IconKey
		{
			get { return "New"; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Proposes the folder and name of the path for the document type of its extension.
		/// </summary>
		public void SetFilePath(string filePath)
		{
			m_FilePath = filePath;
		}

		/// <summary>
		/// Shows the dialog; on OK creates the document.
		/// </summary>
		public DialogResult ShowDocumentDialog(object[] args)
		{
			FillTypes();
			// OnFormClosing keeps the dialog open until ValidateDocument passes for the selected
			// item.
			DialogResult result = ShowDialog(CServiceManager.Instance.Parent);
			if (result == DialogResult.OK)
				CDataAccessServiceProvider.Instance.NewDocument(new FileInfo(Document.GetDocumentFullName()), null, args);
			return result;
		}

		/// <summary>
		/// Lists the document items of the packages' extensions and selects the first.
		/// </summary>
		private void FillTypes()
		{
			// Both are cleared so a second showing lists no stale items. m_Extensions maps each
			// item to the extension that produced it.
			lvTypes.Items.Clear();
			m_Extensions.Clear();
			GraphicsServiceProvider graphics = GraphicsServiceProvider.Instance;
			lvTypes.SmallImageList = lvTypes.LargeImageList = graphics.ImageList;
			foreach (CRegistryNode node in CRegistryServiceProvider.Instance.SelectNodes("//documentManagement/newDialogExtension"))
			{
				NewDialogCustomExtension extension;
				try
				{
					extension = (NewDialogCustomExtension)ReflectionHelper.CreateInstance(ReflectionHelper.GetTypeFromAssembly(node.Attributes["assembly"], node.Attributes["class"]), null);
				}
				catch (Exception e)
				{
					CReports.ReportError(e);
					continue;
				}
				// Only the first extension that loads sets the captions and the icon size.
				if (m_Extensions.Count == 0)
					ApplyCaptions(extension);
				extension.SetDialogReference(this, UpdateOKButton);
				extension.SetNewDialogMode();
				foreach (DocumentItem item in extension.DocumentListItems())
				{
					m_Extensions[item] = extension;
					// Every listing resets this from the user preference.
					item.CreateDirForDocument = (bool)CUserPreferencesService.Instance.GetOptionItem("Environment/Settings/CreateNewProjectFolder");
					// The proposed path fills in name and location only for items whose extension
					// matches, case-insensitively. For example, "abc" matches ".ABC".
					if (m_FilePath != null && string.Compare(Path.GetExtension(m_FilePath), "." + item.FileExtension, true) == 0)
					{
						item.Location = Path.GetDirectoryName(m_FilePath);
						item.Name = Path.GetFileNameWithoutExtension(m_FilePath);
					}
					// An image index of -1 shows no icon.
					ListViewItem listItem = lvTypes.Items.Add(DocumentManagementBase.GetDocumentExtension(item.FileExtension).DocumentTypeName, item.IconId != null ? graphics.GetPictureIndex(item.IconId) : -1);
					listItem.Tag = item;
				}
			}
			// Selecting raises lvTypes_SelectedIndexChanged, which fills the fields.
			if (lvTypes.Items.Count > 0)
				lvTypes.Items[0].Selected = true;
			// This is still needed for an empty list, where no selection event fires.
			UpdateOKButton();
		}

		private void ApplyCaptions(NewDialogCustomExtension extension)
		{
			NewDialogCaptions captions = extension.DialogCaptions;
			// The view is set even when the extension gives no captions.
			lvTypes.View = extension.IconType == IconType.M32x32 ? View.LargeIcon : View.SmallIcon;
			if (captions == null)
				return;
			Text = captions.DialogName;
			lblName.Text = captions.NameEditBox;
			lblLocation.Text = captions.LocationEditBox;
			lblTypes.Text = captions.DocumentTypesBox;
			grpDescription.Text = captions.DescriptionBox;
			btnOK.Text = captions.OKButton;
			btnCancel.Text = captions.CancelButton;
		}

		private void UpdateOKButton()
		{
			DocumentItem item = Document;
			btnOK.Enabled = item != null && item.Enabled && !string.IsNullOrEmpty(item.Name) && !string.IsNullOrEmpty(item.Location);
		}

		/// <summary>
		/// Validates the document for the result: on OK its name, that it does not exist yet and the package's
		/// rules; then the extension and the location control.
		/// </summary>
		private bool ValidateDocument(DocumentItem item, DialogResult result)
		{
			if (result == DialogResult.OK)
			{
				string message;
				string path = item.GetDocumentFullName();
				// The "exists" message replaces the check's out message only when the check
				// returns false. Any message is shown and blocks closing.
				if (!CommonDialogEx.CheckForUseOfIllegalCharacters(item.Name, false, out message) && File.Exists(path))
					message = CServiceManager.Instance.ApplicationResourceReader.GetString("", "NewDialog.DocumentExists").Replace("$document$", path);
				if (message != null)
					CReports.ReportInfo(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				// The package's ValidateNewDocument is asked only when there is no message.
				if (message != null || !DocumentManagementBase.FromFileExtension(item.FileExtension).ValidateNewDocument(path))
					return false;
			}
			// This runs for every result, so the extension or location control can also keep the
			// dialog open on Cancel.
			return m_Extensions[item].ValidateData(item, result) && (item.LocationControl == null || item.LocationControl.ValidateData(result));
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			DocumentItem item = Document;
			// With no selection, nothing is validated.
			if (item != null && !ValidateDocument(item, DialogResult))
				e.Cancel = true;
			base.OnFormClosing(e);
		}

		#endregion

		#region Event handling

		private void lvTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			DocumentItem item = Document;
			// Each item brings its own location control, so the previous item's control is removed
			// first.
			pnlLocation.Controls.Clear();
			if (item != null)
			{
				// Name is initialised only once, so a later reselection keeps what was typed.
				if (item.Name == null)
					item.Name = item.InitialName;
				// This must precede setting ebName.Text, whose TextChanged handler calls the
				// extension's OnNameChange.
				m_Extensions[item].CurrentDocument = item;
				lblDescription.Text = item.Description;
				chkDocDir.Checked = item.CreateDirForDocument;
				// This raises ebName_TextChanged, which writes the name back and notifies the
				// extension.
				ebName.Text = item.Name;
				if (item.LocationControl != null)
				{
					pnlLocation.Controls.Add(item.LocationControl);
					item.LocationControl.RefreshDataContext();
				}
			}
			UpdateOKButton();
		}

		private void ebName_TextChanged(object sender, EventArgs e)
		{
			DocumentItem item = Document;
			if (item == null)
				return;
			item.Name = ebName.Text;
			m_Extensions[item].OnNameChange(ebName.Text);
			UpdateOKButton();
		}

		private void chkDocDir_CheckedChanged(object sender, EventArgs e)
		{
			if (Document != null)
				Document.CreateDirForDocument = chkDocDir.Checked;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal form, which runs OnFormClosing.
			DialogResult = DialogResult.OK;
		}

		#endregion
	}
}

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.VirtualDataClasses;

using ELDENIA.ADK.UI.States;



namespace ELDENIA.ADK.UI.Editors
{
	/// <summary>
	/// This class encapsulate the Start Up screen editor window. In here we also handle the Recent files history.
	/// </summary>
	[EditorWndAttribute("StartUpScreen", "ELDENIA.ADK.UI.VirtualDataClasses.VDCStartUpScreenObject")]
	public class StartUpScreen : EditorWindow
	{
		#region Private fields
		/// <summary>
		/// Keys into the graphics service: the blank icon marks icons that are not loaded yet, and
		/// the empty icon is the window icon.
		/// </summary>
		private const string BLANK_ICON_ID = "Blank";
		private const string EMPTY_ICON_ID = "Empty";
		
		/// <summary>
		/// Control buffer.
		/// </summary>
		private Panel m_PanelLeft;
		/// <summary>
		/// Control buffer.
		/// </summary>
		private Panel m_PanelBottom;
		/// <summary>
		/// Control buffer.
		/// </summary>
		private System.Windows.Forms.CheckBox m_CheckBoxDontUseItAgain;
		/// <summary>
		/// Control buffer.
		/// </summary>
		private Label m_LabelWelcomeText;
		/// <summary>
		/// Control buffer.
		/// </summary>
		private Panel m_PanelRight;
		private Label m_LabelRightHeader;
		private Panel m_PanelRightInner;
		/// <summary>
		/// Control buffer.
		/// </summary>
		private Panel m_PanelTop;
		/// <summary>
		/// Control buffer.
		/// </summary>
		private Label m_LabelDate;
		
		/// <summary>
		/// Buffer for the service.
		/// </summary>
		private ELDENIA.ADK.UI.CServiceManager m_ServiceManager = null;
		/// <summary>
		/// Buffer for the service.
		/// </summary>
		private ELDENIA.ADK.UI.Services.GraphicsServiceProvider m_GraphicService = null;
		/// <summary>
		/// Buffer for the service.
		/// </summary>
		private ELDENIA.ADK.UI.CRegistryServiceProvider m_RegistryService = null;
		/// <summary>
		/// Picture index of the blank icon.
		/// </summary>
		private int m_BlankIconIndex = 0;

		private Panel m_PanelRightTop;
		private Label m_LabelModificationDate;
		private Label m_LabelLeftHeader;
		private Panel m_PanelLeftInner;

		/// <summary>
		/// For recent document list panel.
		/// </summary>
		private ELDENIA.ADK.UI.Services.RecentFilesList m_DocumentList = null;
		#endregion		

		#region Designer
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="StartUpScreen"/> class. 
		/// For the normal user this is the only constructor that should be used.
		/// The Constructor to use from the executable.
		/// </summary>
		/// <param name="ewsp">Interface for the service.</param>
		/// <param name="scStartUpObject">Start Up screen state object to bind to the editor.</param>
		public StartUpScreen(EditorWindowsServiceProvider ewsp, BCObjectBase scStartUpObject) : base(ewsp, scStartUpObject) 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Init the caption of the check box.
			m_CheckBoxDontUseItAgain.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString(this.GetType().FullName, "StartupScreen.m_CheckBoxDontUseItAgain.Text");
			m_LabelWelcomeText.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString(this.GetType().FullName, "StartupScreen.m_LabelWelcomeText.Text");
			m_LabelLeftHeader.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString(this.GetType().FullName, "StartupScreen.m_LabelLeftHeader.Text");
			m_LabelWelcomeText.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString(this.GetType().FullName, "StartupScreen.m_LabelWelcomeText.Text");
			m_LabelRightHeader.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString(this.GetType().FullName, "StartupScreen.m_LabelRightHeader.Text");
			m_LabelModificationDate.Text = ELDENIA.ADK.UI.CServiceManager.Instance.ApplicationResourceReader.GetString(this.GetType().FullName, "StartupScreen.m_LabelModificationDate.Text");


			// Every state update of the manager closes this window. The handler is removed again
			// in Dispose.
			m_ServiceManager = ELDENIA.ADK.UI.CServiceManager.Instance;
			m_ServiceManager.ManagerStateUpdate += new ManagerStateEventHandler(m_ServiceManager_ManagerStateUpdate);

			m_GraphicService = ELDENIA.ADK.UI.Services.GraphicsServiceProvider.Instance;
			// Cached so GetDocumentIcon can tell an icon that is not loaded from one that is.
			m_BlankIconIndex = m_GraphicService.GetPictureIndex(StartUpScreen.BLANK_ICON_ID);

			m_RegistryService = ELDENIA.ADK.UI.CRegistryServiceProvider.Instance;
		} // public StartUpScreen


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True to dispose the managed and unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			// On the finalizer path, with disposing false, managed objects such as the event
			// sources are not touched.
			if( disposing )
			{
				// The service manager is a singleton and outlives this window. Without this
				// removal its event keeps the window reachable and would call CloseEditor on a
				// disposed window. Removing a new delegate works because delegates compare equal
				// by target and method.
				m_ServiceManager.ManagerStateUpdate -= new ManagerStateEventHandler(m_ServiceManager_ManagerStateUpdate);
				
				// Stop listening for changes of the recent files.
				if (m_DocumentList != null)
					m_DocumentList.Changed -= new EventHandler(m_DocumentList_Changed);

				if( components != null )
					components.Dispose();
			}
			
			base.Dispose( disposing );
		} // protected override void Dispose


		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			m_PanelLeft = new Panel();
			m_PanelLeftInner = new Panel();
			m_LabelLeftHeader = new Label();
			m_PanelBottom = new Panel();
			m_CheckBoxDontUseItAgain = new CheckBox();
			m_LabelWelcomeText = new Label();
			m_PanelRight = new Panel();
			m_PanelRightInner = new Panel();
			m_PanelRightTop = new Panel();
			m_LabelRightHeader = new Label();
			m_LabelModificationDate = new Label();
			m_PanelTop = new Panel();
			m_LabelDate = new Label();
			m_PanelLeft.SuspendLayout();
			m_PanelBottom.SuspendLayout();
			m_PanelRight.SuspendLayout();
			m_PanelRightTop.SuspendLayout();
			m_PanelTop.SuspendLayout();
			SuspendLayout();
			// 
			// m_PanelLeft
			// 
			m_PanelLeft.AutoScroll = true;
			m_PanelLeft.BackColor = SystemColors.Info;
			m_PanelLeft.BorderStyle = BorderStyle.Fixed3D;
			m_PanelLeft.Controls.Add(m_PanelLeftInner);
			m_PanelLeft.Controls.Add(m_LabelLeftHeader);
			m_PanelLeft.Dock = DockStyle.Left;
			m_PanelLeft.Location = new Point(0, 40);
			m_PanelLeft.Name = "m_PanelLeft";
			m_PanelLeft.Size = new Size(264, 341);
			m_PanelLeft.TabIndex = 1;
			// 
			// m_PanelLeftInner
			// 
			m_PanelLeftInner.AutoScroll = true;
			m_PanelLeftInner.AutoScrollMargin = new Size(8, 8);
			m_PanelLeftInner.AutoScrollMinSize = new Size(200, 150);
			m_PanelLeftInner.Dock = DockStyle.Fill;
			m_PanelLeftInner.DockPadding.All = 5;
			m_PanelLeftInner.Location = new Point(0, 24);
			m_PanelLeftInner.Name = "m_PanelLeftInner";
			m_PanelLeftInner.Size = new Size(260, 313);
			m_PanelLeftInner.TabIndex = 2;
			// 
			// m_LabelLeftHeader
			// 
			m_LabelLeftHeader.BackColor = SystemColors.InactiveCaptionText;
			m_LabelLeftHeader.Dock = DockStyle.Top;
			m_LabelLeftHeader.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			m_LabelLeftHeader.ForeColor = Color.FromArgb(64, 64, 64);
			m_LabelLeftHeader.Location = new Point(0, 0);
			m_LabelLeftHeader.Name = "m_LabelLeftHeader";
			m_LabelLeftHeader.Size = new Size(260, 24);
			m_LabelLeftHeader.TabIndex = 1;
			m_LabelLeftHeader.Text = "Start a new task...";
			m_LabelLeftHeader.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// m_PanelBottom
			// 
			m_PanelBottom.Controls.Add(m_CheckBoxDontUseItAgain);
			m_PanelBottom.Dock = DockStyle.Bottom;
			m_PanelBottom.DockPadding.Left = 10;
			m_PanelBottom.Location = new Point(0, 381);
			m_PanelBottom.Name = "m_PanelBottom";
			m_PanelBottom.Size = new Size(736, 40);
			m_PanelBottom.TabIndex = 2;
			// 
			// m_CheckBoxDontUseItAgain
			// 
			m_CheckBoxDontUseItAgain.BackColor = SystemColors.InactiveCaptionText;
			m_CheckBoxDontUseItAgain.Dock = DockStyle.Fill;
			m_CheckBoxDontUseItAgain.Location = new Point(10, 0);
			m_CheckBoxDontUseItAgain.Name = "m_CheckBoxDontUseItAgain";
			m_CheckBoxDontUseItAgain.Size = new Size(726, 40);
			m_CheckBoxDontUseItAgain.TabIndex = 0;
			m_CheckBoxDontUseItAgain.Text = "Don't show this screen at startup again";
			m_CheckBoxDontUseItAgain.CheckedChanged += new EventHandler(m_CheckBoxDontUseItAgain_CheckedChanged);
			// 
			// m_LabelWelcomeText
			// 
			m_LabelWelcomeText.BackColor = SystemColors.InactiveCaptionText;
			m_LabelWelcomeText.Dock = DockStyle.Fill;
			m_LabelWelcomeText.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			m_LabelWelcomeText.ForeColor = SystemColors.Highlight;
			m_LabelWelcomeText.Location = new Point(10, 0);
			m_LabelWelcomeText.Name = "m_LabelWelcomeText";
			m_LabelWelcomeText.Size = new Size(532, 40);
			m_LabelWelcomeText.TabIndex = 3;
			m_LabelWelcomeText.Text = "Welcome";
			m_LabelWelcomeText.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// m_PanelRight
			// 
			m_PanelRight.BorderStyle = BorderStyle.Fixed3D;
			m_PanelRight.Controls.Add(m_PanelRightInner);
			m_PanelRight.Controls.Add(m_PanelRightTop);
			m_PanelRight.Dock = DockStyle.Fill;
			m_PanelRight.Location = new Point(264, 40);
			m_PanelRight.Name = "m_PanelRight";
			m_PanelRight.Size = new Size(472, 341);
			m_PanelRight.TabIndex = 4;
			// 
			// m_PanelRightInner
			// 
			m_PanelRightInner.AutoScroll = true;
			m_PanelRightInner.AutoScrollMargin = new Size(8, 8);
			m_PanelRightInner.AutoScrollMinSize = new Size(250, 150);
			m_PanelRightInner.BackColor = SystemColors.Window;
			m_PanelRightInner.Dock = DockStyle.Fill;
			m_PanelRightInner.DockPadding.Bottom = 5;
			m_PanelRightInner.DockPadding.Left = 5;
			m_PanelRightInner.DockPadding.Right = 10;
			m_PanelRightInner.DockPadding.Top = 5;
			m_PanelRightInner.Location = new Point(0, 24);
			m_PanelRightInner.Name = "m_PanelRightInner";
			m_PanelRightInner.Size = new Size(468, 313);
			m_PanelRightInner.TabIndex = 1;
			// 
			// m_PanelRightTop
			// 
			m_PanelRightTop.Controls.Add(m_LabelRightHeader);
			m_PanelRightTop.Controls.Add(m_LabelModificationDate);
			m_PanelRightTop.Dock = DockStyle.Top;
			m_PanelRightTop.DockPadding.Right = 5;
			m_PanelRightTop.Location = new Point(0, 0);
			m_PanelRightTop.Name = "m_PanelRightTop";
			m_PanelRightTop.Size = new Size(468, 24);
			m_PanelRightTop.TabIndex = 2;
			// 
			// m_LabelRightHeader
			// 
			m_LabelRightHeader.BackColor = SystemColors.InactiveCaptionText;
			m_LabelRightHeader.Dock = DockStyle.Fill;
			m_LabelRightHeader.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			m_LabelRightHeader.ForeColor = Color.FromArgb(64, 64, 64);
			m_LabelRightHeader.Location = new Point(0, 0);
			m_LabelRightHeader.Name = "m_LabelRightHeader";
			m_LabelRightHeader.Size = new Size(391, 24);
			m_LabelRightHeader.TabIndex = 0;
			m_LabelRightHeader.Text = "Select one of recently edited solutions...";
			m_LabelRightHeader.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// m_LabelModificationDate
			// 
			m_LabelModificationDate.BackColor = SystemColors.InactiveCaptionText;
			m_LabelModificationDate.Dock = DockStyle.Right;
			m_LabelModificationDate.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			m_LabelModificationDate.ForeColor = Color.FromArgb(64, 64, 64);
			m_LabelModificationDate.Location = new Point(391, 0);
			m_LabelModificationDate.Name = "m_LabelModificationDate";
			m_LabelModificationDate.Size = new Size(72, 24);
			m_LabelModificationDate.TabIndex = 1;
			m_LabelModificationDate.Text = "Modified  ";
			m_LabelModificationDate.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// m_PanelTop
			// 
			m_PanelTop.Controls.Add(m_LabelWelcomeText);
			m_PanelTop.Controls.Add(m_LabelDate);
			m_PanelTop.Dock = DockStyle.Top;
			m_PanelTop.DockPadding.Left = 10;
			m_PanelTop.DockPadding.Right = 10;
			m_PanelTop.Location = new Point(0, 0);
			m_PanelTop.Name = "m_PanelTop";
			m_PanelTop.Size = new Size(736, 40);
			m_PanelTop.TabIndex = 5;
			// 
			// m_LabelDate
			// 
			m_LabelDate.Dock = DockStyle.Right;
			m_LabelDate.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			m_LabelDate.ForeColor = SystemColors.Highlight;
			m_LabelDate.Location = new Point(542, 0);
			m_LabelDate.Name = "m_LabelDate";
			m_LabelDate.Size = new Size(184, 40);
			m_LabelDate.TabIndex = 4;
			m_LabelDate.TextAlign = ContentAlignment.MiddleRight;
			// 
			// StartUpScreen
			// 
			AutoScaleBaseSize = new Size(5, 13);
			BackColor = SystemColors.InactiveCaptionText;
			ClientSize = new Size(736, 421);
			Controls.Add(m_PanelRight);
			Controls.Add(m_PanelLeft);
			Controls.Add(m_PanelTop);
			Controls.Add(m_PanelBottom);
			MinimumSize = new Size(500, 300);
			Name = "StartUpScreen";
			ShowInTaskbar = false;
			Text = "";
			WindowState = FormWindowState.Maximized;
			m_PanelLeft.ResumeLayout(false);
			m_PanelBottom.ResumeLayout(false);
			m_PanelRight.ResumeLayout(false);
			m_PanelRightTop.ResumeLayout(false);
			m_PanelTop.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion
		#endregion

		protected override void Initialize()
		{
			base.Initialize ();
			
			// Suspend the layout logic until later.
			m_PanelLeftInner.SuspendLayout();
			// Layout stays suspended while the navigation panels are added, so the containers are
			// laid out once rather than once per panel.
			m_PanelRightInner.SuspendLayout();
			
			
			// Create the content of the left panel with all the available dialogs.
			ApplicationServiceProvider applicationServices = ApplicationServiceProvider.Instance;
			int index = 0;
			IDocumentDialog[] dialogs = applicationServices.GetDialogs();
			if ((dialogs != null) && (dialogs.Length > 0))
			{
				IDocumentDialog dialog;
				
				int i = dialogs.Length;
				

				// Show open document dialogs first.
				for (int j = (i -1); j >= 0; j--)
				{
					dialog = dialogs[j];
					if ((dialog is IStartUpScreenDialog) && (dialog.DialogType == DialogType.OpenDocument))
					{
						CreateDialogNavigationPanel(index++, (IStartUpScreenDialog) dialog, new LinkLabelLinkClickedEventHandler(DialogItem_Clicked));
					}
				}
				
				// Then show new document dialogs.
				for (int j = (i -1); j >= 0; j--)
				{
					dialog = dialogs[j];
					if ((dialog is IStartUpScreenDialog) && (dialog.DialogType == DialogType.NewDocument))
					{
						CreateDialogNavigationPanel(index++, (IStartUpScreenDialog) dialog, new LinkLabelLinkClickedEventHandler(DialogItem_Clicked));
					}
				}
				
			}
			
			
			// Create the content of the right panel with all recent used documents.
			CreateRecentDocumentsPanel();

			
			// Enable the layout logic.
			m_PanelRightInner.ResumeLayout(false);
			m_PanelLeftInner.ResumeLayout(false);

			// Set the current date string in the date label.
			m_LabelDate.Text = DateTime.Today.ToLongDateString();

			// Set the state of the don't use it again check box.
			m_CheckBoxDontUseItAgain.Checked = !((SCStartUpScreenObject) this.DataObject).Data.AutoStart;

			// Listen for changes of the recent files shown.
			if (m_DocumentList != null)
				m_DocumentList.Changed += new EventHandler(m_DocumentList_Changed);
		}

		/// <summary>
		/// Adds nothing to the base culture setup.
		/// </summary>
		protected override void InitializeCulture ()
		{
			base.InitializeCulture ();
		}

		
		/// <summary>
		/// Creates the navigation panel of a dialog in the left panel.
		/// </summary>
		/// <param name="index">The position of the panel in the list</param>
		/// <param name="dialog">The dialog shown by the panel</param>
		/// <param name="eventHandler">The click event handler that shows the dialog</param>
		private void CreateDialogNavigationPanel(int index, IStartUpScreenDialog dialog, LinkLabelLinkClickedEventHandler eventHandler)
		{
			string strIndex = index.ToString();
			// An unknown IconKey yields whatever picture index the graphics service returns for
			// it, which is the blank icon for unloaded keys.
			Image navigationImage = m_GraphicService.ImageList.Images[m_GraphicService.GetPictureIndex(dialog.IconKey)];
			
			
			#region Local Components
			
			Panel panel = new Panel();
			panel.SuspendLayout();
			
			PictureBox pictureBox = new PictureBox();
			LinkLabel linkLabel = new LinkLabel();


			#endregion

			
			// panel
			panel.BackColor = SystemColors.Info;
			panel.Controls.Add(linkLabel);
			panel.Controls.Add(pictureBox);
			// Each row is 40 high with a 42 pixel pitch.
			panel.Location = new Point(0, (index) * 42);
			panel.Name = "panel" + strIndex;
			panel.Size = new Size(200, 40);
			panel.TabIndex = index;
			panel.Dock = DockStyle.Top;
			// pictureBox
			pictureBox.Dock = DockStyle.Left;
			pictureBox.Image = navigationImage;
			pictureBox.Location = new Point(0, 0);
			pictureBox.Name = "pictureBox" + strIndex;
			pictureBox.Size = new Size(24, 40);
			pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			pictureBox.TabIndex = 0;
			pictureBox.TabStop = false;
			// linkLabel
			linkLabel.AutoSize = true;	// Mono draws a link label's text only where it is as high as its text
			linkLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			linkLabel.Location = new Point(24, 13);
			linkLabel.Name = "linkLabel" + strIndex;
			linkLabel.Size = new Size(264, 40);
			linkLabel.TabIndex = 1;
			linkLabel.TabStop = true;
			linkLabel.Text = dialog.DialogLabel;
			linkLabel.TextAlign = ContentAlignment.MiddleLeft;

			// The click handler reads the dialog back from Tag with an "as" cast, so Tag must hold
			// an IDocumentDialog.
			linkLabel.Tag = dialog;

			linkLabel.LinkClicked += eventHandler;

			// Resume layout logic.
			panel.ResumeLayout(false);
			
			// Add and show the panel component.
			m_PanelLeftInner.Controls.Add(panel);
		} // private void CreateDialogNavigationPanel


		/// <summary>
		/// Creates the navigation panel of a recent document in the right panel.
		/// </summary>
		/// <param name="index">The position of the panel in the list</param>
		/// <param name="documentPath">The path of the document</param>
		/// <param name="eventHandler">The click event handler that opens the document</param>
		private void CreateDocumentNavigationPanel(int index, string documentPath, LinkLabelLinkClickedEventHandler eventHandler)
		{
			string strIndex = index.ToString();
			
			#region Local Components
			
			Panel panel = new Panel();
			panel.SuspendLayout();
			
			PictureBox pictureBox = new PictureBox();
			LinkLabel linkLabel = new LinkLabel();
			Label modLabel = new Label();

			#endregion

			panel.BackColor = SystemColors.Window;
			panel.Controls.Add(linkLabel);
			panel.Controls.Add(pictureBox);
			panel.Controls.Add(modLabel);
			panel.Location = new Point(0, (index) * 42);
			panel.Name = "panel" + strIndex;
			panel.Size = new Size(200, 40);
			panel.TabIndex = index;
			panel.Dock = DockStyle.Top;
			// pictureBox
			pictureBox.Dock = DockStyle.Left;
			pictureBox.Image = this.GetDocumentIcon(documentPath);
			pictureBox.Location = new Point(0, 0);
			pictureBox.Name = "pictureBox" + strIndex;
			pictureBox.Size = new Size(24, 40);
			pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			pictureBox.TabIndex = 0;
			pictureBox.TabStop = false;
			// linkLabel
			linkLabel.AutoSize = true;	// Mono draws a link label's text only where it is as high as its text
			linkLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			linkLabel.Location = new Point(24, 13);
			linkLabel.Name = "linkLabel" + strIndex;
			linkLabel.Size = new Size(264, 40);
			linkLabel.TabIndex = 1;
			linkLabel.TabStop = true;
			linkLabel.Text = documentPath;
			linkLabel.TextAlign = ContentAlignment.MiddleLeft;

			// RecentDocumentItem_Clicked reads the path back from Tag with an "as" cast, so Tag
			// must stay a string.
			linkLabel.Tag = documentPath;

			linkLabel.LinkClicked += eventHandler;
			// modLabel
			modLabel.Dock = DockStyle.Right;
			modLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			modLabel.ForeColor = SystemColors.InactiveCaption;
			modLabel.Location = new Point(300, 0);
			modLabel.Name = "m_LabelDate";
			modLabel.Size = new Size(80, 40);
			modLabel.TabIndex = 2;
			modLabel.TextAlign = ContentAlignment.MiddleRight;
			modLabel.Text = this.GetDocumentModificationDate(documentPath);

			// Resume layout logic.
			panel.ResumeLayout(false);
			
			// Add and show the panel componnet.
			m_PanelRightInner.Controls.Add(panel);
		} // private void CreateDocumentNavigationPanel


		protected override void SetEditorWindowIcon()
		{
			// The start screen has no document, so it uses the empty icon.
			Icon = GraphicsServiceProvider.Instance.GetIcon(StartUpScreen.EMPTY_ICON_ID);
		} // protected override void SetEditorWindowIcon
		
		
		private Image GetDocumentIcon(string documentPath)
		{
			Image image = null;
			
			int lastDotIndex = documentPath.LastIndexOf(".");
			// Requires a dot that is neither the first nor the last character. ".cfg" and "name."
			// give no extension and a null image. "proj.sln" gives "SLN".
			if ((lastDotIndex > 0) && (lastDotIndex < (documentPath.Length - 1)))
			{
				// Upper-cased before the lookup, so the registry's fileExtension attributes must
				// be stored in upper case to match.
				string extension = documentPath.Substring(lastDotIndex + 1).ToUpper();
				
				// Find the document extension node in package node set in the registery.
				CRegistryNode documentExtensionNode = m_RegistryService.SelectSingleNode("//applicationPackages/package/documentExtensions/documentExtension[@fileExtension='" + extension + "']");

				// If the document extension node is found in the registery based on its attribute 'FileExtension'
				if (documentExtensionNode != null)
				{
					string iconID = documentExtensionNode.Attributes["iconID"];
					// A missing or empty iconID leaves the document without an image.
					if ( (iconID != null) && (!iconID.Equals("")) )
					{
						int imageID = m_GraphicService.GetPictureIndex(iconID);
						
						// If the blank icon index is returned for the icon resource,
						// we can assume the icon resource has not been loaded.
						if (imageID == m_BlankIconIndex)
						{
							// Load the icon resource.
							m_GraphicService.LoadPackageIconResource(documentExtensionNode.ParentNode.ParentNode.Attributes["id"], iconID);
							imageID = m_GraphicService.GetPictureIndex(iconID);
						}
						
						// Either the icon loaded on demand or the blank icon, if loading did not
						// register the key.
						image = m_GraphicService.ImageList.Images[imageID];
					}
				}
			}
			
			// Null when there is no extension, no registry entry or no iconID; the PictureBox then
			// shows no image.
			return image;
		}
		
		
		private string GetDocumentModificationDate(string documentPath)
		{
			// Shown as "?" when the file no longer exists. Otherwise the last write date is
			// formatted in the current culture's short date form.
			string modificationDate = "?";

			FileInfo fileInfo = new FileInfo(documentPath);
			if (fileInfo.Exists == true)
			{
				modificationDate = fileInfo.LastWriteTime.ToShortDateString();
			}
			
			return modificationDate;
		}
		
		
		private void CreateRecentDocumentsPanel()
		{
			foreach (RecentFilesProcessor rfp in ApplicationServiceProvider.Instance.RecentFilesProcessors)
			{
				// The last processor whose PackageId is "Solution" wins. If there is none,
				// m_DocumentList keeps its previous value, null on the first call, and the panel
				// stays empty.
				if (rfp.PackageId == "Solution")
				{
					// The list object is stored so that Initialize and Dispose can attach and
					// detach the Changed handler on it.
					m_DocumentList = rfp.RecentFiles;
				}
			}
			
			int index = 0;

			if (m_DocumentList != null)
			{
				// Walks the list from the end because panels docked Top show in the reverse of
				// their add order. The entry at index 0 is added last and so shows at the top.
				for (int i = (m_DocumentList.Count - 1); i >= 0; i--)
				{
					this.CreateDocumentNavigationPanel(index++, m_DocumentList[i].Name, new LinkLabelLinkClickedEventHandler(RecentDocumentItem_Clicked));
				}
			}
		}
		#region Private Events
		/// <summary>
		/// The check box is the inverse of AutoStart. Setting Checked in Initialize raises this
		/// handler, which writes back the same value.
		/// </summary>
		private void m_CheckBoxDontUseItAgain_CheckedChanged(object sender, System.EventArgs e)
		{
			((SCStartUpScreenObject) this.DataObject).Data.AutoStart = !m_CheckBoxDontUseItAgain.Checked;
		} // private void m_CheckBoxDontUseItAgain_CheckedChanged
		
		
		private void DialogItem_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (sender is LinkLabel)
			{
				IDocumentDialog dialog = ((LinkLabel) sender).Tag as IDocumentDialog;
				// ShowDocumentDialog is called with null.
				dialog.ShowDocumentDialog(null);
			}
		} // private void DialogItem_Clicked
		

		private void RecentDocumentItem_Clicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (sender is LinkLabel)
			{
				string documentPath= ((LinkLabel) sender).Tag as string;
				// A Tag that is not a string reaches OpenRecentDocument as null.
				ApplicationServiceProvider.Instance.OpenRecentDocument(documentPath);
			}
		} // private void RecentDocumentItem_Clicked
		
				
		private void m_ServiceManager_ManagerStateUpdate(object sender, ManagerStateEventArgs e)
		{
			// Close window when the manager state is updated.
			this.CloseEditor(false);
		} // private void m_ServiceManager_ManagerStateUpdate
		
		
		/// <summary>
		/// Rebuilds the recent documents list when the recent files change.
		/// </summary>
		private void m_DocumentList_Changed(object sender, EventArgs e)
		{
			// Suspend the layout logic until later.
			m_PanelRightInner.SuspendLayout();
		
			// Remove all controls from the list: disposed, a control leaves its parent.
			while (m_PanelRightInner.Controls.Count > 0)
				m_PanelRightInner.Controls[0].Dispose();
			
			// Create the content of the right panel with all recent used documents.
			CreateRecentDocumentsPanel();
			
			// Enable the layout logic.
			m_PanelRightInner.ResumeLayout(true);
		}
		#endregion
	} // public class StartUpScreen : EditorWindow
} // namespace ELDENIA.ADK.UI.Editors

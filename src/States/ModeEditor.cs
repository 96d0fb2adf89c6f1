/*
 * A dialog that lists the provider's modes in a drop-down and applies the one picked. The
 * state-aware constructor fills the combo with the Mode objects themselves, shown through
 * DisplayName, and preselects the mode held by the edited state. OK switches by id only when a
 * different mode is picked, then closes. The parameterless constructor leaves the service unset,
 * so OK there only closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
	/// <summary>
	/// Summary description for ModeEditor.
	/// </summary>
	public class ModeEditor : ELDENIA.ADK.UI.States.StateEditorWindow
	{
		private System.Windows.Forms.Label m_Label;
		private System.Windows.Forms.ComboBox m_Combo;
		private System.Windows.Forms.Button m_ButtonOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Stays null when the edited state is not an Application_PackageMode, so any selected mode
		/// then counts as a change.
		/// </summary>
		private ELDENIA.ADK.UI.Services.Mode m_CurrentMode;
		private ELDENIA.ADK.UI.Services.ModeServiceProvider m_ModeService;

		/// <summary>
		/// ModeEditor constructor
		/// </summary>
		public ModeEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent so the resource strings overwrite the designer's
			// default texts.
			Localize();
		}

		/// <summary>
		/// ModeEditor constructor
		/// </summary>
		/// <param name="stateService">State service</param>
		/// <param name="modeState">Package mode state to edit</param>
		public ModeEditor(ELDENIA.ADK.UI.Services.CStateServiceProvider stateService, StateBase modeState) : base (stateService, modeState)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Localize();
	
			// Only this constructor sets the service, which m_OK_Click checks before switching.
			m_ModeService = ELDENIA.ADK.UI.Services.ModeServiceProvider.Instance;
			foreach(ELDENIA.ADK.UI.Services.Mode mode in m_ModeService.Modes)
				m_Combo.Items.Add( mode);
		
			if (modeState is ELDENIA.ADK.UI.States.Application_PackageMode)
			{
				m_CurrentMode = ((ELDENIA.ADK.UI.States.Application_PackageMode)modeState).Mode;
				// Selection matches by object, so a state mode that is not among the listed
				// instances leaves nothing selected.
				m_Combo.SelectedItem = m_CurrentMode;
			}
		}

		private void Localize()
		{
			this.m_Label.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "ModeEditor.m_Label.Text");
			this.m_ButtonOK.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
			this.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "ModeEditor.Text");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_Label = new System.Windows.Forms.Label();
			this.m_Combo = new System.Windows.Forms.ComboBox();
			this.m_ButtonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_Label
			// 
			this.m_Label.Location = new System.Drawing.Point(8, 8);
			this.m_Label.Name = "m_Label";
			this.m_Label.Size = new System.Drawing.Size(120, 16);
			this.m_Label.TabIndex = 0;
			this.m_Label.Text = "Select Package Mode:";
			// 
			// m_Combo
			// 
			this.m_Combo.DisplayMember = "DisplayName";
			this.m_Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_Combo.Location = new System.Drawing.Point(8, 24);
			this.m_Combo.Name = "m_Combo";
			this.m_Combo.Size = new System.Drawing.Size(144, 21);
			this.m_Combo.TabIndex = 1;
			// 
			// m_ButtonOK
			// 
			this.m_ButtonOK.Location = new System.Drawing.Point(160, 24);
			this.m_ButtonOK.Name = "m_ButtonOK";
			this.m_ButtonOK.TabIndex = 2;
			this.m_ButtonOK.Text = "OK";
			this.m_ButtonOK.Click += new System.EventHandler(this.m_OK_Click);
			// 
			// ModeEditor
			// 
			this.AcceptButton = this.m_ButtonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 53);
			this.Controls.Add(this.m_ButtonOK);
			this.Controls.Add(this.m_Combo);
			this.Controls.Add(this.m_Label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ModeEditor";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ModeEditor";
			this.ResumeLayout(false);
		}
		#endregion

		private void m_OK_Click(object sender, System.EventArgs e)
		{
			if (m_ModeService != null)
			{
				ELDENIA.ADK.UI.Services.Mode mode = m_Combo.SelectedItem as ELDENIA.ADK.UI.Services.Mode;
				// The reference check skips the call when the pick is unchanged; SetPackageMode
				// would also return false for the current id.
				if (mode != null && mode != m_CurrentMode)
				m_ModeService.SetPackageMode(mode.Id);
			}
			this.Close();
		}
	}
}

/*
 * Options page for the "Environment/Support" topic that shows the application log path read-only
 * and clears the log on request. It declares no option items, so the inherited LoadItems and
 * SaveItems only write the topic id. Captions come from the application resource reader after the
 * designer layout is built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Diagnostics;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Options panel that shows the local log file location and lets the user clear the log.
    /// </summary>
    [OptionTopic("Environment/Support")]
    public class SupportPanel : OptionsPanel
    {
        public SupportPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Resource lookups overwrite the designer captions; the key is
            // "ClassName.FieldName.Text".
            m_ClearLocalLogButton.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "SupportPanel.m_ClearLocalLogButton.Text");
            m_LocalLogPathLabel.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "SupportPanel.m_LocalLogPathLabel.Text");
            groupBox1.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "SupportPanel.groupBox1.Text");

            // Initialize data.
            this.InitializeData();
        }

        #region Public class members
        /// <summary>
        /// Same path as the OptionTopic attribute on this class.
        /// </summary>
        public const string OPTION_PANEL_PATH = "Environment/Support";
        #endregion

        #region Private Fields
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Button m_ClearLocalLogButton;
        protected System.Windows.Forms.TextBox m_LocalLogPath;
        protected System.Windows.Forms.Label m_LocalLogPathLabel;
        protected System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.GroupBox groupBox1;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the data to be displayed
        /// </summary>
        protected void InitializeData()
        {
            // The path is read once at construction and not refreshed afterwards. The tooltip
            // repeats it so a path wider than the box can still be read.
            m_LocalLogPath.Text = ApplicationLogDiagnosticService.ApplicationLogPath;
            this.m_ToolTip.SetToolTip(this.m_LocalLogPath, this.m_LocalLogPath.Text);
        }
        #region Windows Designer Generated Section

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ClearLocalLogButton = new System.Windows.Forms.Button();
            this.m_LocalLogPath = new System.Windows.Forms.TextBox();
            this.m_LocalLogPathLabel = new System.Windows.Forms.Label();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ClearLocalLogButton
            // 
            this.m_ClearLocalLogButton.Location = new System.Drawing.Point(6, 64);
            this.m_ClearLocalLogButton.Name = "m_ClearLocalLogButton";
            this.m_ClearLocalLogButton.Size = new System.Drawing.Size(145, 24);
            this.m_ClearLocalLogButton.TabIndex = 18;
            this.m_ClearLocalLogButton.Text = "Clear Log File";
            this.m_ClearLocalLogButton.Click += new System.EventHandler(this.m_ClearLocalLogButton_Click);
            // 
            // m_LocalLogPath
            // 
            this.m_LocalLogPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LocalLogPath.BackColor = System.Drawing.SystemColors.Control;
            this.m_LocalLogPath.Location = new System.Drawing.Point(9, 38);
            this.m_LocalLogPath.Name = "m_LocalLogPath";
            this.m_LocalLogPath.ReadOnly = true;
            this.m_LocalLogPath.Size = new System.Drawing.Size(340, 20);
            this.m_LocalLogPath.TabIndex = 17;
            // 
            // m_LocalLogPathLabel
            // 
            this.m_LocalLogPathLabel.Location = new System.Drawing.Point(6, 16);
            this.m_LocalLogPathLabel.Name = "m_LocalLogPathLabel";
            this.m_LocalLogPathLabel.Size = new System.Drawing.Size(134, 19);
            this.m_LocalLogPathLabel.TabIndex = 16;
            this.m_LocalLogPathLabel.Text = "Local Log File Location:";
            this.m_LocalLogPathLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.m_LocalLogPathLabel);
            this.groupBox1.Controls.Add(this.m_ClearLocalLogButton);
            this.groupBox1.Controls.Add(this.m_LocalLogPath);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Location = new System.Drawing.Point(19, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(355, 97);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Log File";
            // 
            // SupportPanel
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(387, 220);
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(387, 220);
            this.Name = "SupportPanel";
            this.Size = new System.Drawing.Size(394, 243);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the collection of OptionItems that should be dysplayed in the options pane.
        /// </summary>
        /// <value>Collection of defined option items.</value>
		 public override OptionItemInfo[] OptionItems
		{
			 get
			 {
				 // No items: the inherited load and save only handle the topic id.
				 return null;
			 }
		}
        #endregion

        private void m_ClearLocalLogButton_Click(object sender, EventArgs e)
        {
            // With no primary diagnostic service the click does nothing and shows no message.
            IDiagnosticService service = DiagnosticsService.Instance.PrimaryService;
            if (service != null)
            {
                service.LogManager.Clear();
                CReports.ReportInfo(CServiceManager.Instance.ApplicationResourceReader.GetString("", "SupportPanel.LogFileSuccess"), System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}

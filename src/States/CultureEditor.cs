/*
 * Small dialog for choosing a culture from every culture that CultureInfo.GetCultures reports.
 * CultureUniqueItem wraps each culture to supply the display text, the sort order and the equality
 * the combo box uses. The state constructor preselects the culture held in the current
 * Application_CultureInfo state. Pressing OK switches the current thread to the chosen culture and
 * stores a new state value. The parameterless constructor only builds and localizes the controls,
 * so its list stays empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ELDENIA.ADK.UI.Services;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace ELDENIA.ADK.UI.States
{
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	public class UICultureEditor : StateEditorWindow
	{
        protected CultureUniqueItem m_cultureInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.ComponentModel.Container components;

        public UICultureEditor()
		{
            InitializeComponent();
            Localize();
		}

        public UICultureEditor(CStateServiceProvider stateSP, Application_CultureInfo stateValue) :
            base(stateSP, stateValue)
        {
            InitializeComponent();
            Localize();

            if (this.StateValue != null)
            {
                // Wrapped so that setting SelectedItem in InitCultures can match a list entry
                // through CultureUniqueItem.Equals.
                m_cultureInfo = new CultureUniqueItem(((Application_CultureInfo)StateValue).UICultureInfo);
            }

            // Runs after m_cultureInfo is set, so the preselection in InitCultures can see it.
            InitCultures();
        }

        private void Localize()
        {
            label1.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "UICultureEditor.label1.Text");
            btnOK.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "General.Ok");
        }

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Select language:";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(200, 24);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(8, 24);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(184, 21);
			this.comboBox1.TabIndex = 3;
			// 
			// UICultureEditor
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(274, 55);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.comboBox1,
                                                                          this.btnOK,
                                                                          this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "UICultureEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "UICultureEditor";
			this.ResumeLayout(false);

		}
		#endregion

        #region Methods
        private void InitCultures()
        {
            List<CultureUniqueItem> list = new List<CultureUniqueItem>();
            foreach (CultureInfo info in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                list.Add(new CultureUniqueItem(info));
            }
            // Sort uses CompareTo, which orders the entries alphabetically by the text shown in
            // the list.
            list.Sort();
            comboBox1.Items.AddRange(list.ToArray());
            if (m_cultureInfo != null)
            {
                comboBox1.SelectedItem = m_cultureInfo;
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            CultureUniqueItem selected = comboBox1.SelectedItem as CultureUniqueItem;
            // With nothing selected, the state is left unchanged. The button's DialogResult still
            // closes the dialog.
            if (selected == null)
            {
                return;
            }
            Application_CultureInfo st = new Application_CultureInfo(selected.Info);
            // Formatting culture and UI culture are both set to the chosen culture.
            Thread.CurrentThread.CurrentCulture = st.UICultureInfo;
            Thread.CurrentThread.CurrentUICulture = st.UICultureInfo;
            this.StateValue = st;
        }
        #endregion
	}

    public class CultureUniqueItem : IComparable
    {
        private CultureInfo m_info;

        public CultureUniqueItem(CultureInfo info)
        {
            m_info = info;
        }

        public CultureInfo Info
        {
            get
            {
                return m_info;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is CultureUniqueItem)
            {
                return this.m_info.Equals(((CultureUniqueItem)obj).Info);
            }
            // Lets an item compare equal to the raw CultureInfo it wraps. This works in one
            // direction only, since CultureInfo.Equals does not know this wrapper.
            return this.m_info.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Hashes the wrapped culture, so it stays consistent with Equals.
            return this.m_info.GetHashCode();
        }

        public override string ToString()
        {
            // Display text such as "English (United States) [en-US]", used both for display and
            // for sorting.
            return string.Format("{0} [{1}]", this.m_info.DisplayName, this.m_info.Name);
        }

        /// <summary>
        /// Compares the ToString text of both sides, so obj must not be null.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.ToString().CompareTo(obj.ToString());
        }
    }
}

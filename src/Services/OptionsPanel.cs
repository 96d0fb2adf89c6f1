/*
 * Base user control for one page of an options dialog. A subclass supplies OptionItems, and
 * LoadItems and SaveItems move each item between an XML settings fragment and either its bound
 * control or its CurrentValue string. Loading looks up item elements by id through
 * GetOptionItemValue and writes the values into controls with SetControlValue, which detaches the
 * change handlers while writing so that a load does not mark the panel dirty. Later user edits
 * raise ControlValueChanged, which sets IsDirty; Dirty fires on each clean-to-dirty change. Saving
 * clears the fragment, stamps it with TopicID and appends one item element per option. Enabled
 * states are stored in the owning OptionsDialog's list so they can be reapplied later.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI.Services
{
    /// <summary>
    /// Manages the settings for the user prefrences.
    /// </summary>
	public class OptionsPanel : UserControl
	{
        /// <summary>
        /// Raised by the IsDirty setter only when the flag goes from false to true.
        /// </summary>
        public event DirtyHandler Dirty;
	    #region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="OptionsPanel"/> class.
		/// </summary>
		public OptionsPanel()
		{
			InitializeComponent();
            m_IsDirty = false;
		}
        #endregion

        #region Private Fields
        /// <summary>
        /// Matched against the control's exact runtime type name, so a subclass of CheckBox or
        /// TextBox does not match and falls to the throwing default case.
        /// </summary>
        private const string CLASS_CHECKBOX = "System.Windows.Forms.CheckBox";
        private const string CLASS_TEXTBOX = "System.Windows.Forms.TextBox";
        private const string CLASS_RADIOBUTTON = "System.Windows.Forms.RadioButton";
        private const string CLASS_COMBOBOX = "System.Windows.Forms.ComboBox";
        private const string CLASS_LISTBOX = "System.Windows.Forms.ListBox";
        private const string CLASS_LISTVIEW = "System.Windows.Forms.ListView";

        /// <summary>
        /// Element and attribute names of the saved form, e.g. &lt;item id="..." dataType="Integer"
        /// value="5"/&gt;.
        /// </summary>
        private const string NODE_ITEM= "item";
        private const string ATTRIBUTE_ID= "id";
        private const string ATTRIBUTE_DATA_TYPE="dataType";
        private const string ATTRIBUTE_VALUE="value";
        private bool m_IsDirty;
        private System.ComponentModel.Container components;
        #endregion

        #region Protected methods
        protected override void Dispose(bool disposing)
		{
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            this.Name = "OptionsPanel";
            this.Size = new System.Drawing.Size(350, 250);
        }

		/// <summary>
		/// Help method for setting the property values depending on the control type.
		/// </summary>
		///<param name="boundControl">Boud UI control.</param>
		///<param name="newValue">New value that should be assigned to this control.</param>
		///<param name="dataType">Data type for current value.</param>
		private void SetControlValue(Control boundControl, object newValue, OptionItemDataType dataType)
		{
			switch(boundControl.GetType().FullName)
			{
				// Each case detaches ControlValueChanged, writes the value, then reattaches it.
				// The write does not mark the panel dirty, and repeated loads leave one handler
				// attached instead of stacking them.
				case CLASS_CHECKBOX:
					((CheckBox)boundControl).CheckedChanged -= new EventHandler(ControlValueChanged);
					((CheckBox)boundControl).Checked = (bool) newValue;
                    ((CheckBox)boundControl).CheckedChanged += new EventHandler(ControlValueChanged);
					break;
				case CLASS_RADIOBUTTON:
					((RadioButton)boundControl).CheckedChanged -= new EventHandler(ControlValueChanged);
					((RadioButton)boundControl).Checked = (bool) newValue;
                    ((RadioButton)boundControl).CheckedChanged += new EventHandler(ControlValueChanged);
					break;
				case CLASS_TEXTBOX:
					boundControl.TextChanged -= new EventHandler(ControlValueChanged);
					// NumericValidation is always detached first and reattached only for Integer
					// items, so a control switched to another data type stops being checked.
					boundControl.Validating -= new System.ComponentModel.CancelEventHandler(NumericValidation);
					// A null value throws NullReferenceException here; LoadItems catches and
					// reports it.
					boundControl.Text = newValue.ToString();
				    boundControl.TextChanged += new EventHandler(ControlValueChanged);
                    if(dataType == OptionItemDataType.Integer)
                        boundControl.Validating += new System.ComponentModel.CancelEventHandler(NumericValidation);
					break;
				case CLASS_COMBOBOX:					
					((ComboBox)boundControl).SelectedValueChanged -= new EventHandler(ControlValueChanged);
					boundControl.Validating -= new System.ComponentModel.CancelEventHandler(NumericValidation);
					// The combo is filled through Text, but only SelectedValueChanged is watched
					// for dirtiness.
					boundControl.Text = newValue.ToString();
				    ((ComboBox)boundControl).SelectedValueChanged += new EventHandler(ControlValueChanged);
                    if (dataType == OptionItemDataType.Integer)
                        boundControl.Validating += new System.ComponentModel.CancelEventHandler(NumericValidation);
					break;
				default:
					// ListBox, ListView and any other type end here, so an option item bound to
					// them fails to load.
					throw new Exception("'OptionsPanel.SetControlProperty' method failed because it doesn't support '"+boundControl.GetType().FullName +"' control for option item assignment.\nPlease contact Application package development team.");
			}			
		}

		/// <summary>
		/// Gets a control value as a string, depending on the control type.
		/// </summary>
		///<param name="boundControl">Bound UI control.</param>
		///<param name="dataType">Data type for current value.</param>
		///<returns>Control's value as a string.</returns>
		private string GetControlValue(Control boundControl, OptionItemDataType dataType)
		{
			string currentValue;
			switch(boundControl.GetType().FullName)
			{
				case CLASS_CHECKBOX:
					// Saved as the bool's text form, "True" or "False".
					currentValue = ((CheckBox)boundControl).Checked.ToString();
					break;
				case CLASS_RADIOBUTTON:
					currentValue = ((RadioButton)boundControl).Checked.ToString();
					break;
				case CLASS_TEXTBOX:
				case CLASS_COMBOBOX:
					// Text and combo boxes save their raw text; numeric content is checked only by
					// NumericValidation while editing.
					currentValue =  boundControl.Text;
					break;
				default:
					throw new Exception("'OptionsPanel.SetControlProperty' method failed because it doesn't support '"+boundControl.GetType().FullName +"' control for option item assignment.\nPlease contact Application package development team.");
			}
			return currentValue;
		}
       
        #endregion
        #region Protected  properties
        /// <summary>
        /// Gets the window of this Owner Dialog
        /// </summary>
        protected OptionsDialog OptionsDialogWindow
        {
            get
            {
                OptionsDialog dialog = null;
                if (this.Parent != null)
                {
                    // The panel sits inside an intermediate container whose parent is the dialog;
                    // any other grandparent yields null.
                    dialog = this.Parent.Parent as OptionsDialog;
                }
                return dialog;
            }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Call this method from control properties to set the enabled status for this control
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="enabledStatus"></param>
        protected void SetEnabledStatusForPanelControl(Control ctrl, bool enabledStatus)
        {
            if (this.OptionsDialogWindow != null)
            {
                // Key has the form "PanelName.ControlName", e.g.
                // "SupportPanel.m_ClearLocalLogButton".
                string key = this.Name + "." + ctrl.Name;
                this.OptionsDialogWindow.m_EnabledStatusList[key] = enabledStatus;
                // Without an owning dialog nothing is stored and the control's Enabled is left
                // unchanged.
                ctrl.Enabled = enabledStatus;
            }
        }
        /// <summary>
        /// Restores the enabled status for the controls that this panel contains
        /// </summary>
        internal void RestoreEnabledStatusForPanelControls()
        {
            // Only direct children are listed here; the recursive helper walks their descendants.
            foreach (Control ctrl in this.Controls)
            {
                RestoreEnabledStatusForPanelControl(ctrl);
            }
        }
        private void RestoreEnabledStatusForPanelControl(Control ctrl)
        {
            if (this.OptionsDialogWindow == null)
                return;

            // Nested controls are keyed with this panel's name too, not their direct parent's,
            // matching the keys built by SetEnabledStatusForPanelControl.
            string key = this.Name + "." + ctrl.Name;
            object value = this.OptionsDialogWindow.m_EnabledStatusList[key];
            // Controls with no stored status keep their current Enabled value.
            if (value != null)
            {
                ctrl.Enabled = (bool)value;
            }
            foreach (Control childCtrl in ctrl.Controls)
            {
                RestoreEnabledStatusForPanelControl(childCtrl);
            }
        }
        #endregion
			
        #region Options Members
        private void ControlValueChanged(object sender, EventArgs args)
        {
            this.IsDirty = true;
        }

        /// <summary>
        /// Requires a whole number in text and combo boxes bound to integer option items.
        /// </summary>
        private void NumericValidation(object sender, CancelEventArgs args)
        {
            if (sender is TextBox || sender is ComboBox)
            {
                try
                {
                    // Empty text throws FormatException and text beyond the Int32 range (e.g.
                    // "3000000000") throws OverflowException; both are caught below.
                    Convert.ToInt32(((Control)sender).Text);
                }
                catch
                {
                    CReports.ReportInfo("Numeric value is required!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Cancelling Validating keeps focus in the control until a whole number is
                    // entered.
                    args.Cancel = true;
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return m_IsDirty;
            }
            set
            {
                    // Only a false-to-true change fires Dirty. Setting true while already dirty
                    // stores it silently, and setting false clears the flag without notice, so the
                    // next edit fires Dirty again.
                    if (value != m_IsDirty && value != false)
                {
                    m_IsDirty = value;
                    if (Dirty != null)
                    {
                        Dirty(this, new EventArgs());
                    }
                }
                else
                {
                    m_IsDirty = value;
                }
            }
        }
        /// <summary>
        /// Gets all the items that should be displayed in this options pane.
        /// </summary>
        /// <returns>Collection of defined options items.</returns>
        public virtual OptionItemInfo [] OptionItems
        {
            get
            {
                // The base panel has no items; LoadItems and SaveItems skip the item loop when
                // this is null.
                return null;
            }
        }

        /// <summary>
        /// Gets unique Option Pane ID that groups particular option panels.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string TopicID
        {
            get
            {
                 // Retrieve option topic key.
                 object[] attributes = this.GetType().GetCustomAttributes(typeof(OptionTopicAttribute), true);
			    if(attributes.Length > 0)
			    {
                   return ((OptionTopicAttribute)attributes[0]).ID;
			    }
			    else if(!this.DesignMode)
			    {
				    throw new Exception("Property 'OptionPanel.TopicID' failed to locate registration attribute 'OptionTopicAttribute'.");
			    }
                return null;
            }
        }
         /// <summary>
        /// Is the options panel accessible in the options dialog.
        /// </summary>
         [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsAccessibleInOptionsDialog
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Loads all items for this pane from users local settings Xml document.
        /// </summary>
        /// <param name="xmlLocalSettingsFragment">XmlNode that holds local user settings for this options pane.</param>
        /// <returns>True if function succeeds, false otherwise.</returns>
        public virtual bool LoadItems(XmlNode xmlLocalSettingsFragment)
        {
            // One failing item does not stop the loop: its error is reported, the remaining items
            // still load, and false is returned.
            bool rv = true;

            if (xmlLocalSettingsFragment == null)
            {
                CReports.ReportInfo("Method 'LoadItems' doesn't accept null input parameter.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (this.OptionItems != null)
            {
                foreach (OptionItemInfo optionItem in this.OptionItems)
                {
                    try
                    {
                        object value = this.GetOptionItemValue(xmlLocalSettingsFragment, optionItem);
		                if(optionItem.BoundControl != null)
                        {
                            this.SetControlValue(optionItem.BoundControl, value, optionItem.DataType);
                        }
                        else
                        {
                            // Unbound items keep the value as a string, which SetOptionItemValue
                            // writes back unchanged.
                            optionItem.CurrentValue = value!=null?value.ToString():null;
                        }
                    }
                    catch (Exception inner)
                    {
                        CReports.ReportError(inner);
                        rv = false;
                    }
                }
            }

            return rv;
        }

        /// <summary>
        /// Stores all items for this pane in Xml document used to hold users local settings.
        /// </summary>
        /// <param name="xmlLocalSettingsFragment">XmlNode that holds local user settings for this options pane.</param>
        public virtual void SaveItems(ref XmlNode xmlLocalSettingsFragment)
        {
            if (xmlLocalSettingsFragment == null)
            {
                CReports.ReportInfo("Method 'OptionsPanel.SaveItems' doesn't accept null input parameter.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // RemoveAll drops the fragment's attributes as well as its children, so the id
            // attribute is added again below.
            xmlLocalSettingsFragment.RemoveAll();

            // Set option panel ID attribute value.
            XmlDocument doc = xmlLocalSettingsFragment.OwnerDocument;
            XmlAttribute optionTopicAttr = doc.CreateAttribute(ATTRIBUTE_ID);
            // TopicID throws when the panel has no OptionTopicAttribute, so saving such a panel
            // fails here.
            optionTopicAttr.Value = this.TopicID;
            xmlLocalSettingsFragment.Attributes.Append(optionTopicAttr);

            if (this.OptionItems != null)
            {
                foreach (OptionItemInfo optionItem in this.OptionItems)
                {
                    // Unlike LoadItems, an exception from one item is not caught here and ends the
                    // save.
                    this.SetOptionItemValue(xmlLocalSettingsFragment, optionItem);
                }
            }
		}
        #endregion

        #region Protected methods
        protected virtual void SetOptionItemValue(XmlNode xmlLocalSettingsFragment, OptionItemInfo optionItem)
        {
            // Only LocalSettings items are supported; any other data source throws.
            switch (optionItem.DataSource)
            {
                case OptionItemDataSource.LocalSettings:
                    {
                        XmlDocument doc = xmlLocalSettingsFragment.OwnerDocument;
                        XmlNode optionItemNode = doc.CreateNode(XmlNodeType.Element, NODE_ITEM, "");

                        XmlAttribute optionItemAttr = doc.CreateAttribute(ATTRIBUTE_ID);
                        optionItemAttr.Value = optionItem.DataID;
                        optionItemNode.Attributes.Append(optionItemAttr);

                        optionItemAttr = doc.CreateAttribute(ATTRIBUTE_DATA_TYPE);
                        optionItemAttr.Value = optionItem.DataType.ToString();
                        optionItemNode.Attributes.Append(optionItemAttr);

                        optionItemAttr = doc.CreateAttribute(ATTRIBUTE_VALUE);
                        if (optionItem.BoundControl != null)
                        {
                            // Bound controls are read back at save time, so unsaved edits in the
                            // control are what get stored.
                            optionItemAttr.Value = this.GetControlValue(optionItem.BoundControl, optionItem.DataType);
                        }
                        else
                        {
                            optionItemAttr.Value = optionItem.CurrentValue;
                        }
                        optionItemNode.Attributes.Append(optionItemAttr);

                        xmlLocalSettingsFragment.AppendChild(optionItemNode);

                        break;
                    }
                default:
                    throw new Exception("Invalid use of SetOptionItemValue method");
            }
        }

        protected virtual object GetOptionItemValue(XmlNode xmlLocalSettingsFragment, OptionItemInfo optionItem)
        {
            object val;
            switch (optionItem.DataSource)
            {
                case OptionItemDataSource.LocalSettings:
                {
                        // DataID is placed into the XPath verbatim, so it must not contain an
                        // apostrophe. The query matches only direct item children of the fragment.
                        XmlNode itemNode = xmlLocalSettingsFragment.SelectSingleNode("item[@id='" + optionItem.DataID + "']");
                        if (itemNode != null)
                        {
                            XmlAttribute attrDataType = (XmlAttribute)itemNode.Attributes.GetNamedItem(ATTRIBUTE_DATA_TYPE);
                            XmlAttribute attrValue = (XmlAttribute)itemNode.Attributes.GetNamedItem(ATTRIBUTE_VALUE);
                            if (attrValue != null)
                            {
                                // A missing dataType attribute is treated as String; the text is
                                // converted to the item's type by the preferences service.
                                val = CUserPreferencesService.ConvertOptionItemValue(attrValue.Value, attrDataType == null ? OptionItemDataType.String.ToString() : attrDataType.Value);
                            }
                            else
                            {
                                // An item element without a value attribute falls back to the
                                // default, the same as a missing element.
                                val = optionItem.DefaultValue;
                            }
                        }
                        else
                        {
                            val = optionItem.DefaultValue; ;
                        }
                        break;
                    }
                default:
                    throw new Exception("Invalid use of GetOptionItemValue method");
            }
            return val;
        }
        
		
        #endregion
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using ComCtrlsNet;

using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Layouts;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;
using WindowStyles;

namespace ELDENIA.ADK.UI.ToolWindows
{
	/// <summary>
	/// Tool window that lists the application states with their values and alarms.
	/// </summary>
    [ToolWnd("StateViewer"), Debug]
    public class StateViewerControl : ToolWindow
	{
        private const string ALARM_ON = "On";
        private const string ALARM_OFF = "Off";

        private const string MENU_LABEL_SET_STATE = "Edit State Value";
        private const string MENU_LABEL_SET_ALARM = "Set Alarm";
        private const string MENU_LABEL_RESET_ALARM = "Reset Alarm";
        private const string MENU_LABEL_AUTO_RESET_HIGHLIGHTED_CHANGES = "Auto-Reset Highlighted Items";
        private const string MENU_LABEL_RESET_HIGHLIGHTED_CHANGES = "Reset Highlighted Items";

        private const string ATTRIBUTE_EDITOR_CLASS = "customEditorClass";
        private const string ATTRIBUTE_EDITOR_ASSEMBLY = "customEditorAssembly";
        
        private System.Windows.Forms.ListView m_StateList;
		private System.Windows.Forms.ColumnHeader m_StateListAlarmColumn;
		private System.Windows.Forms.ColumnHeader m_StateListNameColumn;
		private System.Windows.Forms.ColumnHeader m_StateListValueColumn;
		
        private EditorInfo m_CurrentStateEditorInfo;

		private System.ComponentModel.Container components = null;
        private CStateServiceProvider m_StateService;
        private CServiceManager m_Manager;
        private CRegistryServiceProvider m_RegistryService;
        
        private bool m_StateChangesHighlightReset;             
        private ArrayList m_HighlightedChanges;                // visual indication of state changes
        private bool m_StateChangeIndicationAutoReset = true;  // wheather to auto-remove indication
        
        private StringCollection m_highlightedItemNames = new StringCollection();
        private StringCollection m_alarmedStates = new StringCollection();

        public StateViewerControl( ELDENIA.ADK.UI.Services.ToolWindowsServiceProvider oToolWindowsSP ) : base( oToolWindowsSP )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_StateListNameColumn.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "StateViewerToolWindow.m_StateListNameColumn.Text");
			m_StateListValueColumn.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "StateViewerToolWindow.m_StateListValueColumn.Text");
			m_StateListAlarmColumn.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "StateViewerToolWindow.m_StateListAlarmColumn.Text");

            Caption = CServiceManager.Instance.ApplicationResourceReader.GetString("", "StateViewerToolWindow.Caption");
            DisplayName = CServiceManager.Instance.ApplicationResourceReader.GetString("", "StateViewerToolWindow.Caption");
            
            m_CurrentStateEditorInfo = null;
            m_Manager = m_serviceprovider.ServiceManager;
            m_StateService = (CStateServiceProvider) m_Manager.Services[typeof(CStateServiceProvider)];
            m_RegistryService = (CRegistryServiceProvider) m_Manager.Services[typeof(CRegistryServiceProvider)];
            m_HighlightedChanges = new ArrayList( 15 );
            
            m_StateService.BeforeStateListChange += new System.EventHandler(this.BeforeStateListChangeHandler);
            m_StateService.AfterStateListChange += new System.EventHandler(this.AfterStateListChangeHandler);
			m_StateService.StateChangeQueueEmpty += new EventHandler(StateService_StateChangeQueueEmpty);

            AfterStateListChangeHandler(null, new System.EventArgs() );
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                m_StateService.BeforeStateListChange -= new System.EventHandler(this.BeforeStateListChangeHandler);
                m_StateService.AfterStateListChange -= new System.EventHandler(this.AfterStateListChangeHandler);				
                m_StateService.StateChangeQueueEmpty -= new EventHandler(StateService_StateChangeQueueEmpty);
                BeforeStateListChangeHandler(this, EventArgs.Empty);
                if(components != null)
				{
					components.Dispose();
				}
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
            this.m_StateList = new System.Windows.Forms.ListView();
            this.m_StateListNameColumn = new System.Windows.Forms.ColumnHeader();
            this.m_StateListValueColumn = new System.Windows.Forms.ColumnHeader();
            this.m_StateListAlarmColumn = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // m_StateList
            // 
            this.m_StateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_StateListNameColumn,
            this.m_StateListValueColumn,
            this.m_StateListAlarmColumn});
            this.m_StateList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_StateList.FullRowSelect = true;
            this.m_StateList.Location = new System.Drawing.Point(0, 0);
            this.m_StateList.MultiSelect = false;
            this.m_StateList.Name = "m_StateList";
            this.m_StateList.Size = new System.Drawing.Size(400, 272);
            this.m_StateList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_StateList.TabIndex = 0;
            this.m_StateList.UseCompatibleStateImageBehavior = false;
            this.m_StateList.View = System.Windows.Forms.View.Details;
            this.m_StateList.DoubleClick += new System.EventHandler(this.StateList_DoubleClick);
            this.m_StateList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mouseUpHandler);
            // 
            // m_StateListNameColumn
            // 
            this.m_StateListNameColumn.Text = "State Name";
            this.m_StateListNameColumn.Width = 108;
            // 
            // m_StateListValueColumn
            // 
            this.m_StateListValueColumn.Text = "State Value";
            this.m_StateListValueColumn.Width = 115;
            // 
            // m_StateListAlarmColumn
            // 
            this.m_StateListAlarmColumn.Text = "Alarm On/Off";
            this.m_StateListAlarmColumn.Width = 76;
            // 
            // toolTitle
            // 
            this.Caption = "State Viewer";
            // 
            // StateViewerControl
            // 
            this.Controls.Add(this.m_StateList);
            this.DisplayName = "State Viewer";
            this.Name = "StateViewerControl";
            this.Size = new System.Drawing.Size(400, 272);
            this.ResumeLayout(false);

        }
		#endregion

        protected override IEnumerable<ELDENIA.ADK.UI.Layouts.ControlLayout> ProvidePersistentLayout()
        {
            yield return new ListViewLayout(m_StateList);
        }

        /// <summary>
        /// Handles the event just before the state manager updates the state list
        /// </summary>
        private void BeforeStateListChangeHandler(Object sender, EventArgs args )
        {
            // Remember highlighted items 
            m_highlightedItemNames.Clear();
            m_alarmedStates.Clear();
            
            if ( m_HighlightedChanges.Count > 0 )
            {                  
                ListViewItem[] items = (ListViewItem[])m_HighlightedChanges.ToArray( typeof( ListViewItem ) );
                for (int i=0; i<items.Length; i++)
                {
                    m_highlightedItemNames.Add ( items[i].Text );                    
                }
            }
            m_HighlightedChanges.Clear();
            
            if ( m_StateList.Items.Count > 0 )
            {
                String stateName;

                foreach ( ListViewItem stateItem in m_StateList.Items )
                {
                    stateName = stateItem.Text;

                    // Always unsubscribe from value change notifications
                    m_StateService.UnsubscribeState( new StateChangeHandler(this.StateValueChangeHandler), stateName );
                    
                    // Check for alarms
                    if ( stateItem.SubItems[2].Text == ALARM_ON )
                    {
                        m_alarmedStates.Add( stateName );
                        m_StateService.UnsubscribeState( new StateChangeHandler(this.StateAlarmHandler), stateName );
                    }
                }
                
                m_StateList.Items.Clear();
            }
        }

        /// <summary>
        /// Handles the event after the state manager has updated the state list
        /// </summary>
        private void AfterStateListChangeHandler(Object sender, EventArgs args )
        {   
            StateBase oState;
            ListViewItem stateItem;

            foreach ( String stateName in m_StateService.StateListToArray() )
            {
                oState = m_StateService.GetState( stateName );
                
                stateItem = m_StateList.Items.Add( stateName );
                stateItem.SubItems.Add( (oState == null ? "<Null>" : oState.ToString()) );
                
                // Always subscribe to value change notifications
                m_StateService.SubscribeState( new StateChangeHandler(this.StateValueChangeHandler), stateName, true );
                
                // Check for alarms
                if ( m_alarmedStates.Contains( stateName ) )
                {
                    m_StateService.SubscribeState( new StateChangeHandler(this.StateAlarmHandler), stateName );
                    stateItem.SubItems.Add( ALARM_ON );
                }
                else
                {
                    stateItem.SubItems.Add( ALARM_OFF );
                }

                // Check for state change highlights
                if ( m_highlightedItemNames.Contains( stateName ) )
                {
                    stateItem.ForeColor = Color.Red;
                    m_HighlightedChanges.Add( stateItem );
                }                
            }
        }

        /// <summary>
        /// Updates the controlList item value with the specified string
        /// </summary>
        private void UpdateStateValue(ListViewItem oStateItem, StateBase oState )
        {
            oStateItem.SubItems[1].Text = (oState == null ? "<Null>" : oState.ToString());
        }

        /// <summary>
        /// Subscribes/unsubscribes alarm and updates the controlList item to display current alarm state
        /// </summary>
        private void UpdateStateAlarm(ListViewItem oStateItem, Boolean alarm )
        {
            String stateName = oStateItem.Text;
            
            // Subscribe/Unsubscribe to alarm and update view
            if ( alarm )
            {
                m_StateService.SubscribeState( new StateChangeHandler(this.StateAlarmHandler), stateName );
                oStateItem.SubItems[2].Text = ALARM_ON;
                oStateItem.SubItems[2].ForeColor = Color.Blue;
            }
            else
            {
                m_StateService.UnsubscribeState( new StateChangeHandler(this.StateAlarmHandler), stateName );
                oStateItem.SubItems[2].Text = ALARM_OFF;
                oStateItem.SubItems[2].ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Handles individual state change notification
        /// </summary>
        private void StateValueChangeHandler( StateBase oState )
        {
            try
            {
                String stateName = oState.ID;

                // Check for node and remove all highlighted changes if required
                if ( m_StateChangesHighlightReset )
                {                 
                    ResetHighlightedChanges();
                }
                
                foreach ( ListViewItem stateItem in m_StateList.Items )
                {     
                    if ( stateItem.Text == stateName )
                    {
                        stateItem.SubItems[1].Text = oState.ToString();
                        
                        // Highlight node that has changed to draw users attention in conjunction with 
                        // m_StateChangeIndicationAutoReset to allow users to choose wheather to automatically 
                        // remove the highlight or to force the user to manually remove it
                        stateItem.ForeColor = Color.Red;
                        m_HighlightedChanges.Add( stateItem );
                    }
                }
            }
            catch (Exception e)
            {
				CReports.ReportError( e );		
            }
        }

        /// <summary>
        /// Handles individual state alarm notification
        /// </summary>
        private void StateAlarmHandler( StateBase oState )
        {
            if (oState != null)
            {
                String stateName = oState.ID;
  
                CReports.ReportInfo("ALARM: state '" + stateName + "' was changed!");
            }
        }

        /// <summary>
        /// clears the red keycolor and the HighlightedChanges stack
        /// </summary>
        private void ResetHighlightedChanges()
        {
            m_StateChangesHighlightReset = false;

            if ( m_HighlightedChanges.Count > 0 ) 
            {
                ListViewItem[] items = (ListViewItem[]) m_HighlightedChanges.ToArray( typeof(ListViewItem) );
                foreach ( ListViewItem stateItem in items )
                {
                    stateItem.ForeColor = Color.Black;
                }
                m_HighlightedChanges.Clear();
            }
        }

        /// <summary>
        /// Handles right-click on the list item to pop-up apropriate context menu
        /// </summary>
        private void mouseUpHandler( Object sender, MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Right ) 
                ShowContextMenu( e.X, e.Y );
        }
        
        /// <summary>
        /// Creates and shows context menu
        /// </summary>
        private void ShowContextMenu( Int32 X, Int32 Y )
        {
            ListViewItem oCurrentItem = m_StateList.GetItemAt(X,Y);

            // make sure user did not got outside the tree
            if (oCurrentItem == null)
                return;
 
            try 
            {
                // Create context menu based on the selected node
                ContextMenuEx oStateMenu = new ContextMenuEx();

                // ---------------------------------------------------------
                // State Editing
                // ---------------------------------------------------------
                ListViewItem oCurrentStateItem = GetCurrentStateItem();
                m_CurrentStateEditorInfo = (oCurrentStateItem != null ? GetCurrentStateEditorInfo(oCurrentStateItem.Text) : null);
                
                MenuItemEx oSetStateValueMenuItem = new MenuItemEx( MENU_LABEL_SET_STATE, Shortcut.None, new EventHandler(this.SetStateValueHandler));
                oSetStateValueMenuItem.Enabled = ( m_CurrentStateEditorInfo != null );

                // ---------------------------------------------------------
                // Alarm Functions
                // ---------------------------------------------------------
                MenuItemEx oSetAlarmMenuItem;
                if (oCurrentStateItem == null)
                {
                    oSetAlarmMenuItem = new MenuItemEx( MENU_LABEL_SET_ALARM, Shortcut.None, new EventHandler(this.SetStateAlarmHandler));
                    oSetAlarmMenuItem.Enabled = false;
                }
                else if (oCurrentStateItem.SubItems[2].Text == ALARM_OFF)
                {
                    oSetAlarmMenuItem = new MenuItemEx( MENU_LABEL_SET_ALARM, Shortcut.None, new EventHandler(this.SetStateAlarmHandler));
                }
                else
                {
                    oSetAlarmMenuItem = new MenuItemEx( MENU_LABEL_RESET_ALARM, Shortcut.None, new EventHandler(this.ResetStateAlarmHandler));
                }
                
                // ---------------------------------------------------------
                // Highlight Reset Options
                // ---------------------------------------------------------                
                MenuItemEx oSetAutoResetMenuItem = new MenuItemEx( MENU_LABEL_AUTO_RESET_HIGHLIGHTED_CHANGES, Shortcut.None, new EventHandler(this.AutoResetHighlightedItems));
                oSetAutoResetMenuItem.Checked   = m_StateChangeIndicationAutoReset;
                
                MenuItemEx resetItemsMenuItem   = new MenuItemEx( MENU_LABEL_RESET_HIGHLIGHTED_CHANGES, Shortcut.None, new EventHandler(this.ResetHighlightedItems));
                resetItemsMenuItem.Enabled      = !m_StateChangeIndicationAutoReset;
                
                // Add the menu items to the context menu
                oStateMenu.MenuItems.AddRange( new MenuItemEx[] { 
                      oSetStateValueMenuItem, 
                      oSetAlarmMenuItem,
                      oSetAutoResetMenuItem,resetItemsMenuItem } );

                // Show context menu                   
                oStateMenu.TrackPopup( m_StateList.PointToScreen( new Point( X, Y ) ), false );
            }
            catch (Exception e)
            {
				CReports.ReportError( e );		
            }
        }

        /// <summary>
        /// Gets the state editing information 
        /// </summary>
        private EditorInfo GetCurrentStateEditorInfo( String StateID )
        {
            EditorInfo oStateEditorInfo = null;
            
            ELDENIA.ADK.CRegistryNode oStateNode = m_RegistryService.SelectSingleNode("//applicationPackages/package/states/state[@id=" + ToXPathLiteral(StateID) + "]");                            
            if (oStateNode != null)
            {
                String sEditorAssembly = oStateNode.Attributes[ATTRIBUTE_EDITOR_ASSEMBLY];
                String sEditorClass = oStateNode.Attributes[ATTRIBUTE_EDITOR_CLASS];
                if (sEditorClass != null && sEditorClass != "" &&
                    sEditorAssembly != null && sEditorAssembly != "" )
                {
                    oStateEditorInfo = new EditorInfo( StateID, sEditorAssembly, sEditorClass );
                }
            }   
            
            return oStateEditorInfo;  
        }

        /// <summary>
        /// Quotes a value as an XPath string literal
        /// </summary>
        private static String ToXPathLiteral( String value )
        {
            if (value == null)
                return "''";
            if (value.IndexOf('\'') < 0)
                return "'" + value + "'";
            if (value.IndexOf('"') < 0)
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Gets currently selected controlList Node
        /// </summary>
        private ListViewItem GetCurrentStateItem() 
        {
            ListView.SelectedListViewItemCollection oSelectedStates = m_StateList.SelectedItems;

            if ( oSelectedStates.Count == 1 )
            {
                return oSelectedStates[0];
            }
            return null;
        }

        private void SetStateValueHandler(Object sender, EventArgs args)
        {   
            if (m_CurrentStateEditorInfo == null)
            {
                CReports.ReportError(new Exception("Date integrity error in StateViewerToolWindow.SetStateValueHandler method."));
                return;
            }

            Type editorType = ReflectionHelper.GetTypeFromAssembly(m_CurrentStateEditorInfo.AssemblyName, m_CurrentStateEditorInfo.ClassName);
            StateBase oState = m_StateService.GetState( m_CurrentStateEditorInfo.StateID);                
            StateEditorWindow oStateEditor = (StateEditorWindow) ReflectionHelper.CreateInstance(editorType, new Object[]{m_StateService, oState});                

            oStateEditor.ShowDialog();
            oStateEditor.Dispose();
        }

        private void SetStateAlarmHandler(Object sender, EventArgs args)
        {  
            ListViewItem oStateItem = GetCurrentStateItem();
            
            if ( oStateItem != null ) 
                UpdateStateAlarm( oStateItem, true );
        }

        private void ResetStateAlarmHandler(Object sender, EventArgs args) 
        {  
            ListViewItem oStateItem = GetCurrentStateItem();
            
            if ( oStateItem != null ) 
                UpdateStateAlarm( oStateItem, false );
        }

        /// <summary>
        /// Toggles auto highlight reset 
        /// </summary>
        private void AutoResetHighlightedItems(Object sender, EventArgs args)
        {
            m_StateChangeIndicationAutoReset = !m_StateChangeIndicationAutoReset;
            m_StateChangesHighlightReset = m_StateChangeIndicationAutoReset;
        }

        private void ResetHighlightedItems(Object sender, EventArgs args)
        {
            ResetHighlightedChanges();
        }

		private void StateService_StateChangeQueueEmpty(object sender, EventArgs e)
        {
            if ( m_StateChangeIndicationAutoReset ) m_StateChangesHighlightReset = true;
        }

        private void StateList_DoubleClick(object sender, EventArgs e)
        {
            ListViewItem oCurrentStateItem = GetCurrentStateItem();
            m_CurrentStateEditorInfo = GetCurrentStateEditorInfo(oCurrentStateItem.Text);
            if (m_CurrentStateEditorInfo != null)
            {
                SetStateValueHandler( null, EventArgs.Empty );
            }
        }

    }

    class EditorInfo 
    {
        public String StateID;
        public String AssemblyName; 
        public String ClassName; 

        public EditorInfo(String sStateID, String sAssembly, String sClass)
        {
            StateID = sStateID;
            AssemblyName = sAssembly;
            ClassName = sClass;
        }
    }
}

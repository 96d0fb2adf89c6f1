/*
 * Extends the WinForms PropertyGrid so it can act as a data source and target for cut, copy, paste
 * and drag-and-drop, and shows its own edit context menu over the grid's inline editors. The
 * grid's internals are non-public, so the constructor finds child controls by type name and by
 * private fields ('gridView', 'edit', 'listBox'), and wires events through the reflection helpers
 * near the end of the class. Focus and selection changes all funnel into OnContextChanged, which
 * moves editor subscriptions to the focused control and raises SourceContextChanged and
 * TargetContextChanged. The data transfer methods first resolve the deepest focused control, then
 * either work on the selected grid item through the selected object's interfaces or hand a focused
 * editor to DtoHelper. A NativeWindow listener attached to each added editor intercepts
 * WM_CONTEXTMENU and routes it to ShowGrigViewContextMenu.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows;

using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// PropertyGridEx extends the standard PropertyGrid with data transfer support and
	/// shows a cut/copy/paste context menu for the embedded editors of the grid view.
	/// </summary>
    public class PropertyGridEx : PropertyGrid, IDataSourceControl, IDataTargetControl, IDataTargetItem
	{
		# region Protected Class PropertyGridViewListener derived from NativeWindow
		/// <summary>
		/// Subclasses the native window of one grid editor so that context menu requests, by mouse
		/// or keyboard, are handled by the owning PropertyGridEx.
		/// </summary>
		protected class PropertyGridViewListener : NativeWindow
		{
            # region Private Members
            private const int WM_CONTEXTMENU = 0x7B;

			private PropertyGridEx m_PropertyGrid = null;
			private Control m_ControlRef = null;
            # endregion
			# region PropertyGridViewListener Constructor 
			public PropertyGridViewListener(PropertyGridEx propertyGrid, Control control)
			{
				// AssignHandle hooks the control's existing window, so the handle must already
				// exist; from here on every message to that window passes through WndProc below.
				AssignHandle(control.Handle);
                m_ControlRef = control;
				m_PropertyGrid = propertyGrid;
			}
			#endregion

			# region PropertyGridViewListener Method WndProc
			protected override void WndProc(ref Message m)
			{
				// This message is consumed here and base.WndProc is not called for it, so the
				// editor's own default context menu does not appear.
				if (m.Msg == WM_CONTEXTMENU)
				{
					// For a mouse request LParam packs the screen position as two 16-bit values, x
					// in the low word and y in the high word.
					int lPARAM = (int)m.LParam;
					// (5,5) is the client position used for a keyboard request, which carries no
					// mouse position.
					Point p = new Point(5,5);
                    if (lPARAM != -1)    // -1: from the keyboard
                    {
                        // Casting the low word to short keeps negative x values on monitors left
                        // of the primary one; for example lParam 0x0010FFF6 gives x = -10 and y =
                        // 16.
                        int x = (short)(lPARAM & 0xffff);
                        int y = (lPARAM >> 16);
						p = new Point(x, y);
                        // Converted to the editor's client coordinates because
                        // ShowGrigViewContextMenu maps the point back to the screen from the same
                        // control.
                        p = m_ControlRef.PointToClient(p);
                    }
					m_PropertyGrid.ShowGrigViewContextMenu(m_ControlRef, p);
				}
				else
				{
					//Let base do the work since we are just the listener
					base.WndProc(ref m);
				}
			}
			#endregion
		}
		#endregion

		#region Context Menu Event
        /// <summary>
        /// Event raised when context menu requested on the PropertyGridView via keyboard or mouse.
        /// </summary>
        public event PropertyGridViewContextMenuInvokedHandler PropertyGridViewContextMenuInvoked;
		#endregion
		
		#region IDataSourceControl//IDataTargetControl Members
        /// <summary>
        /// Backing delegates for the public SourceContextChanged and TargetContextChanged events;
        /// OnContextChanged raises both together.
        /// </summary>
        private event DTOContextChangedEventHandler SourceContextChangedHandler;
        private event DTOContextChangedEventHandler TargetContextChangedHandler;
        #endregion
		
        #region Private /protected Members
        /// <summary>
        /// Method names looked up by reflection on the internal grid view, and menu paths passed to
        /// MenuServiceProvider.CloneMainMenuItem.
        /// </summary>
        private const string METHOD_GETGRIDENTRYFROMROW = "GetGridEntryFromRow";
        private const string METHOD_FINDPOSITION = "FindPosition";
        private const string CONTEXT_MENU_CUT = "Edit/Cut";
        private const string CONTEXT_MENU_COPY = "Edit/Copy";
        private const string CONTEXT_MENU_PASTE = "Edit/Paste";
        /// <summary>
        /// Listener for the most recently added editor; replaced on each matching ControlAdded and
        /// cleared on ControlRemoved.
        /// </summary>
        protected PropertyGridViewListener m_ViewControlListener = null;
        /// <summary>
        /// Editor the last context menu was opened for; Select All acts on it.
        /// </summary>
        protected Control m_SourceContextMenuControl = null;
        /// <summary>
        /// The grid's internal view read from the private 'gridView' field; while it is null,
        /// hit-testing returns nothing and editor tracking is not wired.
        /// </summary>
        protected Control m_GridView = null;
        /// <summary>
        /// Sentinel meaning no row was found. It is static and is assigned again by every
        /// constructor.
        /// </summary>
        protected static Point InvalidPoint;
        /// <summary>
        /// Description pane and its type, matched by type name; the base type of that type holds
        /// the private userSized flag that DescriptionAreaHeight toggles.
        /// </summary>
        private Type m_docCommentType = null;
        private Control m_docComment = null;
        private Control m_propertyGridView = null;
        /// <summary>
        /// Stays -1 until DescriptionAreaHeight is given a positive value.
        /// </summary>
        private int m_DescriptionAreaHeight = -1;
        /// <summary>
        /// True while a custom description height is in force; only then does OnResize restore it
        /// and m_docComment_Resize record changes.
        /// </summary>
        private bool m_DescriptionAreaHeightSet = false;
        /// <summary>
        /// Set during OnResize so pane height changes caused by the base layout are not recorded as
        /// the chosen height.
        /// </summary>
        private bool m_IsResizing = false;
        #endregion

        /// <summary>
        /// Editor currently subscribed for key, mouse and selection changes, kept so
        /// OnContextChanged can unsubscribe it before moving to a new one.
        /// </summary>
        private Control _focusedControl;

        public PropertyGridEx():base()
        {
            InvalidPoint = new Point(int.MinValue, int.MinValue);
            // Children are matched by type name because the description pane and view types are
            // not public.
            foreach (Control ctrl in this.Controls)
            {
                Type ctrlType = ctrl.GetType();
                if (ctrlType.Name == "DocComment")
                {
                    m_docCommentType = ctrlType;
                    m_docComment = ctrl;
                    // Records later resizes of the pane that happen outside OnResize as the height
                    // to keep.
                    m_docComment.Resize += new EventHandler(m_docComment_Resize);
                }
                else if (ctrlType.Name == "PropertyGridView")
                {
                    m_propertyGridView = ctrl;
                }
            }

            // GetField only sees non-public fields declared on the exact type, which is why
            // PropertyGrid is passed as the declaring type.
            m_GridView = GetFieldValue("gridView", this, typeof(PropertyGrid)) as Control;
            if (m_GridView != null)
            {
                // ControlAdded and ControlRemoved fire as the view creates and drops its editors,
                // letting the handlers attach focus tracking and the context menu listener.
                AddEventHandler("ControlAdded", m_GridView, typeof(Control), new ControlEventHandler(this.ControlAddedHandler));
                AddEventHandler("ControlRemoved", m_GridView, typeof(Control), new ControlEventHandler(this.ControlRemovedHandler));

                // to track enter/leave events on the editor(a textbox/a combobox).
                // editor gets added whenever the context is changed to a row having editors.
                object edit = GetFieldValue("edit", m_GridView, m_GridView.GetType());
                // Focus tracking is attached here to editors that already exist; only
                // ControlAddedHandler also creates a context menu listener for them.
                if (edit != null)
                {
                    AddEssentialEventHandlers((Control)edit);

                }
                // to track enter/leave events on the drop down list.
                // drop down list gets added whenever the context is changed to a row having editors.
                object listBox = GetFieldValue("listBox", m_GridView, m_GridView.GetType());
                if (listBox != null)
                {
                    AddEssentialEventHandlers((Control)listBox);
                }
            }
            HidePropertyPagesTB();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_docComment != null)
                {
                    // Removing a newly created delegate works because delegates with the same
                    // target and method compare equal.
                    m_docComment.Resize -= new EventHandler(m_docComment_Resize);
                }

                // The view is read again through the same reflection helper, and the handlers are
                // detached the same way they were attached.
                object oGridView = GetFieldValue("gridView", this, typeof(PropertyGrid));
                if (oGridView != null)
                {
                    RemoveEventHandler("ControlAdded", oGridView, typeof(Control), new ControlEventHandler(this.ControlAddedHandler));
                    RemoveEventHandler("ControlRemoved", oGridView, typeof(Control), new ControlEventHandler(this.ControlRemovedHandler));
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Trims each ToolStrip child of the grid down to its first two items; any exception raised
        /// while doing so is swallowed so construction still completes.
        /// </summary>
        private void HidePropertyPagesTB()
        {
            try
            {
                for (int i = Controls.Count - 1; i >= 0; i--)
                {
                    if (Controls[i] is ToolStrip)
                    {
                        // Remove all buttons except the first two
                        ToolStrip toolStrip = (ToolStrip)Controls[i];
                        while (toolStrip.Items.Count > 2)
                        {
                            toolStrip.Items.RemoveAt(toolStrip.Items.Count-1);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #region Event Handlers
        /// <summary>
        /// Only the view's edit box and drop-down list are tracked; each gets Enter/Leave handlers
        /// and a new native listener, which replaces the previous listener reference.
        /// </summary>
        private void ControlAddedHandler(object sender, ControlEventArgs e)
        {
            if (e.Control.GetType().Name == "GridViewEdit" ||
                e.Control.GetType().Name == "GridViewListBox")
            {
                AddEssentialEventHandlers(e.Control);
                m_ViewControlListener = new PropertyGridViewListener(this, e.Control);
            }
        }

        /// <summary>
        /// Mirrors ControlAddedHandler for the same two editor types, detaching the Enter/Leave
        /// handlers.
        /// </summary>
        private void ControlRemovedHandler(object sender, ControlEventArgs e)
        {
            if (e.Control.GetType().Name == "GridViewEdit" ||
                e.Control.GetType().Name == "GridViewListBox")
            {
                RemoveEssentialEventHandlers(e.Control);
                m_ViewControlListener = null;
            }
        }

        private void AddEssentialEventHandlers(Control ctrl)
        {
            //to track focus transfer from propertyGrid to editor and vice-varsa.
            AddEventHandler("Enter", ctrl, typeof(Control), new EventHandler(this.EnterHandler));
            AddEventHandler("Leave", ctrl, typeof(Control), new EventHandler(this.LeaveHandler));

        }

        private void RemoveEssentialEventHandlers(Control ctrl)
        {
            //to track focus transfer from propertyGrid to editor and vice-varsa.
            RemoveEventHandler("Enter", ctrl, typeof(Control), new EventHandler(this.EnterHandler));
            RemoveEventHandler("Leave", ctrl, typeof(Control), new EventHandler(this.LeaveHandler));

        }
        #endregion

        #region Helpers to invoke the methods of PropertyGridView.

        /// <summary>
        /// Calls the view's non-public FindPosition with view-client coordinates; returns
        /// InvalidPoint when there is no view or the call throws, after passing the exception to
        /// CReports.ReportError. Callers use the result's Y as the row.
        /// </summary>
        protected Point FindPosition(int x, int y)
        {
            Point location = InvalidPoint;
            if (m_GridView != null)
            {
                try
                {
                    location = (Point)m_GridView.GetType().InvokeMember(PropertyGridEx.METHOD_FINDPOSITION,
                                                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                                                null, m_GridView, new object[] { x, y });
                }
                catch (Exception ex)
                {
                    CReports.ReportError(ex);
                }
            }
            return location;
        }

        /// <summary>
        /// Calls the view's non-public GetGridEntryFromRow; returns null when there is no view, the
        /// call throws or the result is not a GridItem.
        /// </summary>
        protected GridItem GetGridEntryFromRow(int row)
        {
            GridItem gridItem = null;
            if (m_GridView != null)
            {
                try
                {
                    gridItem = m_GridView.GetType().InvokeMember(PropertyGridEx.METHOD_GETGRIDENTRYFROMROW,
                                                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                                                null, m_GridView, new object[] { row }) as GridItem;
                }
                catch (Exception ex)
                {
                    CReports.ReportError(ex);
                }
            }
            return gridItem;
        }

        /// <summary>
        /// Takes a point in this control's client coordinates and maps it to screen, then to the
        /// view's client space, then to a row through FindPosition and finally to that row's entry.
        /// A point outside any row gives InvalidPoint and therefore null.
        /// </summary>
        public GridItem GetGrigItemAt(Point p)
        {
            GridItem gridItem = null;
            Point screenPoint = this.PointToScreen(p);
            if (m_GridView != null)
            {
                Point gridViewPoint = m_GridView.PointToClient(screenPoint);
                try
                {
                    Point gridPoint = FindPosition(gridViewPoint.X, gridViewPoint.Y);
                    if (gridPoint != PropertyGridEx.InvalidPoint)
                    {
                        gridItem = this.GetGridEntryFromRow(gridPoint.Y);
                    }
                }
                catch (Exception ex)
                {
                    CReports.ReportError(ex);
                }
            }
            return gridItem;
        }

        public GridItem GetGrigItemAt(int x, int y)
        {
            return this.GetGrigItemAt(new Point(x, y));
        }
        #endregion

        #region ContextChanged Handlers
        /// <summary>
        /// Focus entering or leaving an editor changes what cut, copy and paste would act on, so
        /// the context is re-evaluated.
        /// </summary>
        private void EnterHandler(object sender, EventArgs e)
        {
            this.OnContextChanged(e);
        }

        private void LeaveHandler(object sender, EventArgs e)
        {
            this.OnContextChanged(e);
        }

        /// <summary>
        /// Finds the deepest focused control, moves the key, mouse and selection subscriptions from
        /// the previous control to it, then raises the source and target context events. It runs on
        /// focus changes, editor key or mouse release, editor selection changes and grid item or
        /// object changes.
        /// </summary>
        private void OnContextChanged(EventArgs e)
        {
            Control focusedControl = this.GetFocusedControl(this);

            // The old control is unsubscribed before _focusedControl is overwritten; when focus
            // stays on the same control, this unsubscribe followed by subscribe leaves exactly one
            // set of handlers on it.
            if (DtoHelper.IsSupportedStandardControl(_focusedControl))
            {
                DtoHelper.UnsubscribeContextChangedEventsToStandardControl(_focusedControl,
                    new KeyEventHandler(this.OnEditorKeyUp),
                    new MouseEventHandler(this.OnEditorMouseUp),
                    new EventHandler(this.OnEditorSelectionChanged));
            }

            _focusedControl = focusedControl;

            if (DtoHelper.IsSupportedStandardControl(focusedControl))
            {
                DtoHelper.SubscribeContextChangedEventsToStandardControl(_focusedControl,
                    new KeyEventHandler(this.OnEditorKeyUp),
                    new MouseEventHandler(this.OnEditorMouseUp),
                    new EventHandler(this.OnEditorSelectionChanged));
            }

            // Listeners always receive EventArgs.Empty, whatever event triggered the change.
            if (this.SourceContextChangedHandler != null)
            {
                this.SourceContextChangedHandler(this, EventArgs.Empty);
            }
            if (this.TargetContextChangedHandler != null)
            {
                this.TargetContextChangedHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Releasing a key or mouse button in the editor can change its selection, so the context
        /// is re-evaluated.
        /// </summary>
        protected void OnEditorKeyUp(object sender, KeyEventArgs e)
        {
            this.OnContextChanged(e);
        }

        protected void OnEditorMouseUp(object sender, MouseEventArgs e)
        {
            this.OnContextChanged(e);
        }

        protected void OnEditorSelectionChanged(object sender, EventArgs e)
        {
            this.OnContextChanged(e);
        }

        /// <summary>
        /// The base call runs first so that SelectedGridItem already holds the new item when
        /// context listeners query effects.
        /// </summary>
        protected override void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
        {
            base.OnSelectedGridItemChanged(e);
            this.OnContextChanged(e);
        }

        protected override void OnSelectedObjectsChanged(EventArgs e)
        {
            base.OnSelectedObjectsChanged(e);
            this.OnContextChanged(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }
        #endregion

        #region IDataSourceControl interface Members
        public event DTOContextChangedEventHandler SourceContextChanged
        {
            add
            {
                this.SourceContextChangedHandler += value;
            }
            remove
            {
                this.SourceContextChangedHandler -= value;
            }
        }

        /// <summary>
        /// When focus is on the grid or its view rather than an editor, effects come from the
        /// selected object's IDataSourcePropertyGridObject for the selected property; for other
        /// objects the result is Copy if the item has a value. With no selected item or object the
        /// result is None. When an editor has focus, DtoHelper decides from that control.
        /// </summary>
        public DragDropEffects GetSourceEffects()
        {
            DragDropEffects result = DragDropEffects.None;
            Control ctrl = this.GetFocusedControl(this);
            // GetFocusedControl returns this when no child holds focus, and m_GridView when the
            // view has focus but none of its editors do.
            if (ctrl == this || ctrl == m_GridView)
            {
                GridItem selectedItem = this.SelectedGridItem;
                if (selectedItem != null && this.SelectedObject != null)
                {
                    IDataSourcePropertyGridObject sourceObj = this.SelectedObject as IDataSourcePropertyGridObject;
                    if (sourceObj != null)
                    {
                        result = sourceObj.GetSourceEffects(selectedItem.PropertyDescriptor);
                    }
                    else if (selectedItem.Value != null)
                        result = DragDropEffects.Copy;
                }
            }
            else
            {
                result = DtoHelper.GetSourceEffectsFromStandardControl(ctrl);
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetSourceEffects: an IDataSourcePropertyGridObject builds the data for the
        /// selected property, otherwise the value's ToString text is offered. Returns null when
        /// neither applies.
        /// </summary>
        public DataObject CreateDataObject(DragDropEffects requestedOperation)
        {
            DataObject dtObj = null;

            Control ctrl = this.GetFocusedControl(this);
            if (ctrl == this || ctrl == m_GridView)
            {
                GridItem selectedItem = this.SelectedGridItem;
                if (selectedItem != null && this.SelectedObject != null)
                {
                    IDataSourcePropertyGridObject sourceObj = this.SelectedObject as IDataSourcePropertyGridObject;
                    if (sourceObj != null)
                    {
                        dtObj = sourceObj.CreateDataObject(requestedOperation, selectedItem.PropertyDescriptor);
                    }
                    else if (selectedItem.Value != null)
                        dtObj = new DataObject(selectedItem.Value.ToString());
                }
            }
            else
            {
                // Copy is checked first, so a request holding both Copy and Move copies rather
                // than cuts; with neither flag the result stays null.
                if ((requestedOperation & DragDropEffects.Copy) == DragDropEffects.Copy)
                {
                    dtObj = DtoHelper.CopyFromStandardControl(ctrl);
                }
                else if ((requestedOperation & DragDropEffects.Move) == DragDropEffects.Move)
                {
                    dtObj = DtoHelper.CutFromStandardControl(ctrl);
                }
            }
            return dtObj;
        }

		#endregion
    
		#region IDataTargetControl interface Members
        public event DTOContextChangedEventHandler TargetContextChanged
        {
            add
            {
                this.TargetContextChangedHandler += value;
            }
            remove
            {
                this.TargetContextChangedHandler -= value;
            }
        }

        /// <summary>
        /// Returns None for null data or data with no formats. On the grid, only a writable
        /// selected property of an object implementing IDataTargetPropertyGridObject can accept
        /// data, so other objects never accept it; in an editor, DtoHelper decides for supported
        /// controls.
        /// </summary>
        public virtual DragDropEffects GetTargetEffects(IDataObject dtObj)
        {
            DragDropEffects result = DragDropEffects.None;
            if (dtObj != null && dtObj.GetFormats().Length > 0)
            {
                Control ctrl = this.GetFocusedControl(this);
                if (ctrl == this || ctrl == m_GridView)
                {
                    GridItem selectedItem = this.SelectedGridItem;
                    if (selectedItem != null && selectedItem.PropertyDescriptor != null &&
                        !selectedItem.PropertyDescriptor.IsReadOnly && this.SelectedObject != null)
                    {
                        IDataTargetPropertyGridObject targetObj = this.SelectedObject as IDataTargetPropertyGridObject;
                        if (targetObj != null)
                        {
                            result = targetObj.GetTargetEffects(dtObj, selectedItem.PropertyDescriptor);
                        }
                    }
                }
                else if (DtoHelper.IsSupportedStandardControl(ctrl))
                {
                    result = DtoHelper.GetTargerEffectsFromStandardControl(ctrl, dtObj);
                }
            }
            return result;
        }

        /// <summary>
        /// On the grid, only string data is applied, and only when the selected object supplies
        /// text through GetDataString. That text is set through the item's non-public
        /// SetPropertyTextValue, the grid's OnPropertyValueSet is then called with the previous
        /// value, and the item is assigned back to SelectedGridItem. For a supported editor the
        /// data goes to DtoHelper.PasteToStandardControl.
        /// </summary>
        public void TransferData(TransferDataDTArgs dt)
        {
            Control ctrl = this.GetFocusedControl(this);
            if (ctrl == this || ctrl == m_GridView)
            {
                if (dt.Data.GetDataPresent(typeof(string)))
                {
                    GridItem selectedItem = this.SelectedGridItem;
                    if (selectedItem != null)
                    {
                        string objToPaste = null;
                        if (this.SelectedObject != null)
                        {
                            IDataTargetPropertyGridObject targetObj= this.SelectedObject as IDataTargetPropertyGridObject;
                            if (targetObj != null)
                            {
                                objToPaste = targetObj.GetDataString(dt, selectedItem.PropertyDescriptor);
                            }
                        }
                        if (objToPaste != null)
                        {
                            if (ctrl == this || ctrl == m_GridView)
                            {
                                // The old value is captured before the set so OnPropertyValueSet
                                // receives both the item and the value it replaced.
                                object oldValue = selectedItem.Value;
                                this.InvokeMethod("SetPropertyTextValue", selectedItem, selectedItem.GetType(), new object[] { objToPaste });
                                this.InvokeMethod("OnPropertyValueSet", this, typeof(PropertyGrid), new object[] { selectedItem, oldValue });
                                this.SelectedGridItem = selectedItem;
                            }
                            else if (objToPaste != null)
                            {
                                DtoHelper.PasteToStandardControl(ctrl, new DataObject(objToPaste));
                            }
                        }
                    }
                }
            }
            else if (DtoHelper.IsSupportedStandardControl(ctrl))
            {
                DtoHelper.PasteToStandardControl(ctrl, dt.Data);
            }
        }
        #endregion

        /// <summary>
        /// At each level, descends into the first child whose ContainsFocus is true and returns the
        /// deepest such control, or fromCtrl when no child holds focus. For example, focus in the
        /// view's edit box yields that edit box, and focus on the view alone yields the view.
        /// </summary>
        private Control GetFocusedControl(Control fromCtrl)
        {
            foreach (Control ctrl in fromCtrl.Controls)
            {
                if (ctrl.ContainsFocus)
                {
                    return this.GetFocusedControl(ctrl);
                }
            }
            return fromCtrl;
        }

        public void ControlsCollectionToString(Control fromCtrl, int indent)
        {
            string str = "";
            for (int i = 0; i < indent; i++)
            {
                str += "-";
            }
            foreach (Control ctrl in fromCtrl.Controls)
            {
                ControlsCollectionToString(ctrl, indent++);
            }
        }

        # region Reflection Helpers
        /// <summary>
        /// Finds a public or non-public instance field declared on the given type; non-public
        /// fields of base types are not returned, so callers pass the declaring type.
        /// </summary>
        public FieldInfo GetFieldInfo(string fieldName, Type classType)
		{
            return classType.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance | BindingFlags.Public);
		}

		/// <summary>
		/// No binding flags are given, so only public events are found; an unknown name returns
		/// null and makes the add and remove helpers do nothing.
		/// </summary>
		public EventInfo GetEventInfo(string eventName, Type classType)
		{
            return classType.GetEvent(eventName);
		}

		/// <summary>
		/// Returns null both when the field is not found and when its value is null.
		/// </summary>
		public object GetFieldValue(string fieldName, object instance, Type classImplementationType)
		{
			object fieldValue=null;

			FieldInfo fInfo = GetFieldInfo(fieldName, classImplementationType);
			if(fInfo != null)
			{
				fieldValue = fInfo.GetValue(instance);
			}
			return fieldValue;
		}

		public object GetPropertyValue(string propertyName, object instance, Type classImplementationType)
		{
			object propValue=null;
			
			PropertyInfo pInfo = classImplementationType.GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
			if(pInfo != null)
			{
				propValue = pInfo.GetValue(instance, null);
			}
			return propValue;
		}

		/// <summary>
		/// Invokes a public or non-public instance method by name and returns null when it is not
		/// found; an overloaded name makes GetMethod throw, and exceptions from the method arrive
		/// wrapped in TargetInvocationException.
		/// </summary>
		public object InvokeMethod(string methodName, object instance, Type classImplementationType, params object[] parameters)
		{			
			object result=null;
			MethodInfo mInfo = classImplementationType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public);
			if(mInfo != null)
			{
				result = mInfo.Invoke(instance, parameters); 
			}
			return result;
		}

		public void AddEventHandler(string eventName, object instance, Type classImplementationType, Delegate eHandler)
		{
			EventInfo eInfo = GetEventInfo(eventName, classImplementationType);
			if(eInfo != null)
			{
				eInfo.AddEventHandler(instance, eHandler);
			}
		}

		public void RemoveEventHandler(string eventName, object instance, Type classImplementationType, Delegate eHandler)
		{
			EventInfo eInfo = GetEventInfo(eventName, classImplementationType);
			if(eInfo != null)
			{
				eInfo.RemoveEventHandler(instance, eHandler);
			}
		}
		#endregion

        /// <summary>
        /// Subscribers can set Cancel on the arguments to suppress the menu.
        /// </summary>
        protected virtual void OnPropertyGridViewContextMenuInvoked(PropertyGridViewContextMenuArgs args)
        {
            if (PropertyGridViewContextMenuInvoked != null)
            {
                PropertyGridViewContextMenuInvoked(this, args);
            }
        }

        /// <summary>
        /// Called by the listener with a point in gridViewControl's client coordinates. It records
        /// the control for Select All, raises PropertyGridViewContextMenuInvoked and, unless a
        /// handler cancels, builds the menu and shows it at that point.
        /// </summary>
        protected internal void ShowGrigViewContextMenu(Control gridViewControl, Point drawingPoint)
        {
			m_SourceContextMenuControl = gridViewControl;

            PropertyGridViewContextMenuArgs args = new PropertyGridViewContextMenuArgs(gridViewControl, false);
            this.OnPropertyGridViewContextMenuInvoked(args);            
            if (!args.Cancel)
            {
                bool isAllTextSelected = true;
                // isAllTextSelected starts true and is cleared only for a TextBox whose selection
                // is not its whole text, so for every other control Select All is shown disabled.
                if (gridViewControl is TextBox && ((TextBox)gridViewControl).SelectedText != ((TextBox)gridViewControl).Text)
                {
                    isAllTextSelected = false;
                }

                ContextMenuStrip toolStripMenu = CreateContextMenuItemsForPropertyGridView(isAllTextSelected);
                // disposed once closed, after its item's click is done
                toolStripMenu.Closed += delegate { BeginInvoke(new MethodInvoker(toolStripMenu.Dispose)); };
                // drawingPoint is mapped from the editor's client space back to screen
                // coordinates.
                toolStripMenu.Show( gridViewControl.PointToScreen(new Point(drawingPoint.X, drawingPoint.Y)));
            }
        }

        /// <summary>
        /// Cut, Copy and Paste are built from clones of the main menu's Edit items, and any that is
        /// not a MenuItemMSP is left out; the strip uses the ImageList from
        /// GraphicsServiceProvider.
        /// </summary>
        private ContextMenuStrip CreateContextMenuItemsForPropertyGridView(bool isAllTextSelected)
        {
            ContextMenuStrip toolStripMenu = new ContextMenuStrip();
            GraphicsServiceProvider gsm = GraphicsServiceProvider.Instance;
            toolStripMenu.ImageList = gsm.ImageList;

            MenuServiceProvider ms = MenuServiceProvider.Instance;
            MenuItemMSP item = ms.CloneMainMenuItem(CONTEXT_MENU_CUT) as MenuItemMSP;
            if (item != null)
            {
                toolStripMenu.Items.Add(item.CreateToolStripItem());
            }
            item = ms.CloneMainMenuItem(CONTEXT_MENU_COPY) as MenuItemMSP;
            if (item != null)
            {
                toolStripMenu.Items.Add(item.CreateToolStripItem());
            }
            item = ms.CloneMainMenuItem(CONTEXT_MENU_PASTE) as MenuItemMSP;
            if (item != null)
            {
                toolStripMenu.Items.Add(item.CreateToolStripItem());
            }
            // In a ToolStrip item collection, adding the text "-" creates a separator.
            toolStripMenu.Items.Add("-");
            ToolStripMenuItem selectAllMenuItem = new ToolStripMenuItem("Select All", null, new EventHandler(ContextMenu_SelectAll));
            if (isAllTextSelected)
            {
                selectAllMenuItem.Enabled = false;
            }

            toolStripMenu.Items.Add(selectAllMenuItem);
            return toolStripMenu;
        }

        /// <summary>
        /// Acts on the editor recorded when the menu opened; other control types are ignored.
        /// </summary>
        private void ContextMenu_SelectAll(object sender, EventArgs e)
        {
            if (m_SourceContextMenuControl is TextBox)
            {
                ((TextBox)m_SourceContextMenuControl).SelectAll();
            }
        }

        /// <summary>
        /// Hit-tests the drag position and selects the item under the cursor so that
        /// GetTargetEffects evaluates that item, then combines the allowed effects, the target
        /// effects and the key state through DtoHelper.GetResultEffect. Outside any item the effect
        /// stays None.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            drgevent.Effect = DragDropEffects.None;
            // DragEventArgs carries screen coordinates, so they are converted before hit-testing.
            Point p = this.PointToClient(new Point(drgevent.X, drgevent.Y));
            GridItem gridItem = this.GetGrigItemAt(p.X, p.Y);
            if(gridItem != null)
            {
                gridItem.Select();
                DragDropEffects targetEffects = this.GetTargetEffects(drgevent.Data);
                drgevent.Effect = DtoHelper.GetResultEffect(drgevent.AllowedEffect, targetEffects, drgevent.KeyState);
            }
            base.OnDragOver(drgevent);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            Point p = this.PointToClient(new Point(drgevent.X, drgevent.Y));
            GridItem gridItem = this.GetGrigItemAt(p.X, p.Y);
            if (gridItem != null)
            {
                // Selects the entry through the view's non-public SelectGridEntry so that
                // SelectedGridItem is the drop target before GetTargetEffects and TransferData
                // read it.
                this.InvokeMethod("SelectGridEntry", m_GridView, m_GridView.GetType(), new object[] { gridItem, false });

                DragDropEffects targetEffects = this.GetTargetEffects(drgevent.Data);
                DragDropEffects dragDropResult = DtoHelper.GetResultEffect(drgevent.AllowedEffect, targetEffects, drgevent.KeyState);
                TransferDataDTArgs transferDataArgs = new TransferDataDTArgs(drgevent.Data, dragDropResult);
                this.TransferData(transferDataArgs);
            }
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// The base resize lays out the child panes again and can change the description pane's
        /// height; the flag keeps m_docComment_Resize from recording that, and the saved height is
        /// restored if it differs.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            m_IsResizing = true;
            base.OnResize(e);
            if (m_DescriptionAreaHeightSet)
            {
                if (m_DescriptionAreaHeight != m_docComment.Height)
                    this.DescriptionAreaHeight = m_DescriptionAreaHeight;
            }
            m_IsResizing = false;
        }

        /// <summary>
        /// Only pane size changes made outside OnResize are remembered, and only while a custom
        /// height is active.
        /// </summary>
        void m_docComment_Resize(object sender, EventArgs e)
        {
            if (!m_IsResizing && m_DescriptionAreaHeightSet)
            {
                m_DescriptionAreaHeight = m_docComment.Height;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DescriptionAreaHeight
        {
            get
            {
                return m_DescriptionAreaHeight;
            }
            set
            {
                // A positive value turns custom sizing on and sets the pane's private userSized
                // field to true the first time; zero or a negative value turns it off again.
                if (value > 0 && m_docComment != null)   // no DocComment control in Mono's PropertyGrid
                {
                    if (!this.m_DescriptionAreaHeightSet)
                    {
                        FieldInfo finfo = m_docCommentType.BaseType.GetField("userSized", BindingFlags.Instance | BindingFlags.NonPublic);
                        finfo.SetValue(m_docComment, true);
                    }
                    m_DescriptionAreaHeightSet = true;
                    // The pane grows upward: its Top decreases and the view above it shrinks by
                    // the same amount. For example, a height of 60 and a value of 100 give growBy
                    // 40, so Top decreases by 40 and the view loses 40 pixels of height.
                    int growBy = value - m_docComment.Height;
                    if (growBy == 0)
                    {
                        m_DescriptionAreaHeight = value;
                        return;  // nothing else to do
                    }
                    // The change is applied only if the pane's new top stays below the view's top;
                    // otherwise the request is ignored and the stored height keeps its previous
                    // value.
                    if (m_docComment.Top - growBy > m_propertyGridView.Top)
                    {
                        m_docComment.Height = value;
                        m_DescriptionAreaHeight = value;

                        m_docComment.Top -= growBy;
                        m_propertyGridView.Height -= growBy;

                        this.Refresh();
                    }
                }
                else
                {
                    // userSized is cleared only if it was set earlier.
                    if (m_DescriptionAreaHeightSet)
                    {
                        FieldInfo finfo = m_docCommentType.BaseType.GetField("userSized", BindingFlags.Instance | BindingFlags.NonPublic);
                        finfo.SetValue(m_docComment, false);
                    }
                    m_DescriptionAreaHeightSet = false;
                }
            }
        }

	}

    /// <summary>
    /// Carries the editor the menu was requested for; a handler sets Cancel to true to keep
    /// ShowGrigViewContextMenu from showing the menu.
    /// </summary>
    public class PropertyGridViewContextMenuArgs : EventArgs
    {
        bool m_Cancel = false;
        Control m_SourceControl = null;

        public PropertyGridViewContextMenuArgs(Control sourceControl, bool cancel)
        {
            m_SourceControl = sourceControl;
            m_Cancel = cancel;
        }
        public bool Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }
        public Control SourceControl
        {
            get { return m_SourceControl; }
        }

    }
}

using System;
using System.IO;
using ELDENIA.ADK.UI.BusinessClasses;
using System.Xml.Serialization;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Diagnostics;


using ELDENIA.ADK.UI.Services;

using ComCtrlsNet;


/*
 * This file contains helper classes, functions and attributes used for Drag&Drop and Copy&Paste support.
 */

namespace ELDENIA.ADK.UI
{
    /// <summary>
    /// Methods and enums to simplify drag&drop and copy&paste operations
    /// </summary>
    public class DtoHelper
    {
        /// <summary>
        /// The custom format is used to store drag related data
        /// </summary>
        private const string CUSTOM_DTO_FORMAT = "ELDENIA.ADK.UI.DTO.FORMAT";

        #region Constructor

        /// <summary>
        /// static Constructor used for construction of the helper class 
        /// </summary>
        static DtoHelper()
        {
        }
        #endregion

        #region public methods

        /// <summary>
        /// Creates a <see cref="ELDENIA.ADK.UI.DataItem"/> object from a business class object
        /// </summary>
        /// <param name="objectRef">Business class object</param>
        /// <returns><see cref="ELDENIA.ADK.UI.DataItem"/> object which represents the data of the business class object</returns>
        public static DataItem CreateDataItem(BCBase objectRef)
        {
            // Objects that are null or not in the Valid status produce no item.
            if (objectRef != null && objectRef.Status == BusinessClassStatus.Valid)
            {
                CDataAccessServiceProvider sp = (CDataAccessServiceProvider)CServiceManager.Instance.Services[typeof(CDataAccessServiceProvider)];
                // The package is found by the full type name of the underlying data, not of the
                // business class.
                string packageID = sp.GetPackageIdByDataClass(objectRef.UnderlyingData.GetType().FullName);

                string fileName;
                // The file name comes from whichever port owns the package, and a package owned by
                // neither gets an empty file name.
                if (packageID == sp.DocumentPort.DocumentPackageID)
                    fileName = sp.DocumentPort.DocumentFullName;
                else if (packageID == sp.IntegrationPort.DocumentPackageID)
                    fileName = sp.IntegrationPort.DocumentFullName;
                else
                    fileName = "";

                // The object's ID fills two argument slots. Source effects come from the object
                // only when it implements IDataSourceItem; otherwise the item allows no drag
                // effect.
                DataItem data = new DataItem(packageID,
                    fileName,
                    objectRef.ID, DataItemType.XMLite,
                    objectRef.ID, objectRef.UnderlyingData.GetType().FullName,
                    objectRef is IDataSourceItem ? ((IDataSourceItem)objectRef).GetSourceEffects() : DragDropEffects.None);
                return data;
            }
            else
                return null;
        }

        /// <summary>
        /// Creates a <see cref="System.Windows.Forms.DataObject"/> object from a <see cref="IDataSourceItem"/> objects.
        /// See also: <see cref="ELDENIA.ADK.UI.DtoHelper.CreateDataObject(DataItem[])"/>
        /// </summary>
        /// <param name="data">Array of <see cref="ELDENIA.ADK.UI.IDataSourceItem"/> objects</param>
        /// <returns>A <see cref="System.Windows.Forms.DataObject"/> object</returns>
        public static DataObject CreateDataObject(params IDataSourceItem[] data)
        {
            // Null entries and entries whose CreateDataItem returns null are dropped. If every
            // entry is dropped, the typed array is empty and the overload below returns null.
            if (data != null && data.Length > 0)
            {
                ArrayList dataObjects = new ArrayList();
                foreach (IDataSourceItem dq in data)
                {
                    if (dq != null)
                    {
                        DataItem d = dq.CreateDataItem();
                        if (d != null)
                            dataObjects.Add(d);
                    }
                }

                // The cast to DataItem[] selects the DataItem[] overload.
                return CreateDataObject((DataItem[])dataObjects.ToArray(typeof(DataItem)));
            }
            else
                return null;
        }

        /// <summary>
        /// Creates a <see cref="System.Windows.Forms.DataObject"/> object from a <see cref="ELDENIA.ADK.UI.DataItem"/> object
        /// See also: <see cref="ELDENIA.ADK.UI.DtoHelper.CreateDataObject(IDataSourceItem[])"/>
        /// </summary>
        /// <param name="item"><see cref="ELDENIA.ADK.UI.DataItem"/> object</param>
        /// <returns><see cref="System.Windows.Forms.DataObject"/> object</returns>
        public static DataObject CreateDataObject(params DataItem[] items)
        {
            // Null or empty input returns null instead of an empty DataObject.
            if (items != null && items.Length > 0)
            {
                DataObject dragData = new DataObject();
                AssignDataToDataObject(dragData, items); // integration dragged items

                return dragData;
            }
            else return null;

        }
        /// <summary>
        /// Serializes the whole array as one byte blob under FormatName. DataItemsFromDataObject
        /// reads it back and expects a serialized DataItem[]. BinaryFormatter needs DataItem and
        /// everything it references to be serializable.
        /// </summary>
        internal static void AssignDataToDataObject(System.Windows.Forms.DataObject dtaObj, DataItem[] items)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.MemoryStream memStrItem = new System.IO.MemoryStream();
            //Serialize
            binaryFormatter.Serialize(memStrItem, items);
            Byte[] array = memStrItem.ToArray();
            // Stored as a plain byte array rather than as the DataItem objects, and the reading
            // side casts GetData to byte[].
            dtaObj.SetData(DtoHelper.FormatName, array);

        }

        /// <summary>
        /// Calculates the result drag-and-drop effect
        /// </summary>
        /// <param name="sourceEffects">Allowed drag effects for the source</param>
        /// <param name="targetEffects">Allowed drag effects for the target</param>
        /// <param name="pressedKeys">Key state on DragOver or DragDrop event</param>
        /// <returns>Resulting drag-and-drop effect</returns>
        public static DragDropEffects GetResultEffect(DragDropEffects sourceEffects, DragDropEffects targetEffects, Keys pressedKeys)
        {
            return GetResultEffect(sourceEffects, targetEffects, pressedKeys, DragDropEffects.Copy);
        }

        /// <summary>
        /// Calculates the result drag-and-drop effect
        /// </summary>
        /// <param name="sourceEffects">Allowed drag effects for the source</param>
        /// <param name="targetEffects">Allowed drag effects for the target</param>
        /// <param name="keyState">Key state on DragOver or DragDrop event</param>
        /// <returns>Resulting drag-and-drop effect</returns>
        public static DragDropEffects GetResultEffect(DragDropEffects sourceEffects, DragDropEffects targetEffects, int keyState)
        {
            return GetResultEffect(sourceEffects, targetEffects, keyState, DragDropEffects.Copy);
        }

        /// <summary>
        /// Calculates the result drag-and-drop effect
        /// </summary>
        /// <param name="sourceEffects">Allowed drag effects for the source</param>
        /// <param name="targetEffects">Allowed drag effects for the target</param>
        /// <param name="pressedKeys">Key state on DragOver or DragDrop event</param>
        /// <param name="defaultEffect">Default drag-and-drop effect</param>
        /// <returns>Resulting drag-and-drop effect</returns>
        public static DragDropEffects GetResultEffect(DragDropEffects sourceEffects, DragDropEffects targetEffects, Keys pressedKeys, DragDropEffects defaultEffect)
        {
            // Keys modifiers as DragEventArgs.KeyState bits
            int keyState = ((pressedKeys & Keys.Control) != 0 ? (int)DragDropKeyStates.CtrlKey : 0) | ((pressedKeys & Keys.Shift) != 0 ? (int)DragDropKeyStates.ShiftKey : 0);
            // Only Control and Shift are carried over, and Alt and other keys are dropped.
            // Example: Keys.Control | Keys.Shift gives CtrlKey | ShiftKey, which is 8 | 4 = 12.
            return GetResultEffect(sourceEffects, targetEffects, keyState, defaultEffect);
        }


        /// <summary>
        /// Calculates the result drag-and-drop effect
        /// </summary>
        /// <param name="sourceEffects">Allowed drag effects for the source</param>
        /// <param name="targetEffects">Allowed drag effects for the target</param>
        /// <param name="keyState">Key state on DragOver or DragDrop event</param>
        /// <param name="defaultEffect">Default drag-and-drop effect</param>
        /// <returns>Resulting drag-and-drop effect</returns>
        public static DragDropEffects GetResultEffect(DragDropEffects sourceEffects, DragDropEffects targetEffects, int keyState, DragDropEffects defaultEffect)
        {
            // DragDropEffects.All holds only Copy, Move and Scroll. It is widened here to include
            // Link so the Link branches below can match it.
            if (sourceEffects == DragDropEffects.All)
                sourceEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll;

            if (targetEffects == DragDropEffects.All)
                targetEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll;


            // Only the Ctrl and Shift bits decide the effect, because mouse-button and Alt bits
            // are masked out. Each case returns the first effect that both sides allow, tried in
            // its own order. With no key it tries defaultEffect, then Copy, Move and Link. Ctrl
            // prefers Copy, Shift prefers Move, and Ctrl+Shift prefers Link.
            switch ((DragDropKeyStates)(keyState & (int)(DragDropKeyStates.CtrlKey | DragDropKeyStates.ShiftKey)))
            {
                case DragDropKeyStates.None:
                    // Example: with source Copy|Move, target Move, no key and default Copy, Copy
                    // fails on the target, so the result is Move. A defaultEffect with several
                    // flags is returned whole as soon as one of them is shared.
                    if ((sourceEffects & defaultEffect) != 0 && (targetEffects & defaultEffect) != 0)
                        return defaultEffect;
                    else if ((sourceEffects & DragDropEffects.Copy) != 0 && (targetEffects & DragDropEffects.Copy) != 0)
                        return DragDropEffects.Copy;
                    else if ((sourceEffects & DragDropEffects.Move) != 0 && (targetEffects & DragDropEffects.Move) != 0)
                        return DragDropEffects.Move;
                    else if ((sourceEffects & DragDropEffects.Link) != 0 && (targetEffects & DragDropEffects.Link) != 0)
                        return DragDropEffects.Link;
                    else
                        return DragDropEffects.None;
                case DragDropKeyStates.CtrlKey:
                    if ((sourceEffects & DragDropEffects.Copy) != 0 && (targetEffects & DragDropEffects.Copy) != 0)
                        return DragDropEffects.Copy;
                    else if ((sourceEffects & DragDropEffects.Move) != 0 && (targetEffects & DragDropEffects.Move) != 0)
                        return DragDropEffects.Move;
                    else if ((sourceEffects & DragDropEffects.Link) != 0 && (targetEffects & DragDropEffects.Link) != 0)
                        return DragDropEffects.Link;
                    else
                        return DragDropEffects.None;
                case DragDropKeyStates.ShiftKey:
                    if ((sourceEffects & DragDropEffects.Move) != 0 && (targetEffects & DragDropEffects.Move) != 0)
                        return DragDropEffects.Move;
                    else if ((sourceEffects & DragDropEffects.Copy) != 0 && (targetEffects & DragDropEffects.Copy) != 0)
                        return DragDropEffects.Copy;
                    else if ((sourceEffects & DragDropEffects.Link) != 0 && (targetEffects & DragDropEffects.Link) != 0)
                        return DragDropEffects.Link;
                    else
                        return DragDropEffects.None;
                case (DragDropKeyStates.ShiftKey | DragDropKeyStates.CtrlKey):
                    if ((sourceEffects & DragDropEffects.Link) != 0 && (targetEffects & DragDropEffects.Link) != 0)
                        return DragDropEffects.Link;
                    else if ((sourceEffects & DragDropEffects.Copy) != 0 && (targetEffects & DragDropEffects.Copy) != 0)
                        return DragDropEffects.Copy;
                    else if ((sourceEffects & DragDropEffects.Move) != 0 && (targetEffects & DragDropEffects.Move) != 0)
                        return DragDropEffects.Move;
                    else
                        return DragDropEffects.None;
                default:
                    return DragDropEffects.None;
            }
        }

        /// <summary>
        /// Returns the data format used to transfer the operation data
        /// </summary>
        /// <returns>The data format used to transfer the operation data</returns>
        public static DataFormats.Format GetFormat()
        {
            // DataFormats.GetFormat registers the name with the system on first use, so every
            // process asking for the same name gets the same format ID.
            return DataFormats.GetFormat(CUSTOM_DTO_FORMAT);
        }
        public static string GetInstanceID()
        {
            // The current process ID as text, distinct among processes running at the same time.
            return Process.GetCurrentProcess().Id.ToString();
        }
        #endregion

        #region public properties
        /// <summary>
        /// Returns the data format name used to transfer the operation data.
        /// This is a constant string.
        /// </summary>
        public static string FormatName
        {
            get
            {
                return CUSTOM_DTO_FORMAT;
            }
        }
        #endregion
        #region Static methods

        /// <summary>
        /// Binds the types of the transferred items only, as the data may come from another process.
        /// </summary>
        private class DataItemBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Only the types of a DataItem[] payload are resolved, matched by full name with the
            /// assembly name ignored. Any other type in the stream throws SerializationException. A
            /// new non-primitive field type in DataItem must be added to this list before it can be
            /// read back.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in new Type[] { typeof(DataItem[]), typeof(DataItem), typeof(DataItemType), typeof(DragDropEffects) })
                    if (type.FullName == typeName)
                        return type;
                throw new System.Runtime.Serialization.SerializationException("The type '" + typeName + "' is not transferred data.");
            }
        }

        /// <summary>
        /// Gets the DataItems from a standard <see cref="System.Windows.Forms.IDataObject"/>
        /// </summary>
        /// <param name="dataObject">Standard <see cref="System.Windows.Forms.IDataObject"/> that represents the XML</param>
        /// <returns>Adapter's DataItem</returns>
        public static DataItem[] DataItemsFromDataObject(IDataObject dataObject)
        {
            if (dataObject != null)
            {
                // Returns null when the object lacks the custom format, for example plain text
                // from another application.
                if (dataObject.GetDataPresent(FormatName))
                {
                    byte[] getBagOfBytesAgain = dataObject.GetData(FormatName) as byte[];
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(getBagOfBytesAgain);
                    memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    binaryFormatter.Binder = new DataItemBinder();
                    // The binder limits what this call may construct, and it throws for any type
                    // outside the DataItem list.
                    System.Array obj = binaryFormatter.Deserialize(memoryStream) as System.Array;
                    // Copied into a typed array, and CopyTo throws if an element is not a
                    // DataItem.
                    DataItem[] dataItm = new DataItem[obj.Length];
                    obj.CopyTo(dataItm, 0);
                    return dataItm;
                }
            }
            return null;
        }

        /// <summary>
        /// Calculates minimal drag drop effect from the array of effects.
        /// </summary>
        /// <param name="effects">An array of <see cref="System.Windows.Forms.DragDropEffects"/></param>
        /// <returns><see cref="System.Windows.Forms.DragDropEffects"/> value</returns>
        public static DragDropEffects MinOfEffects(params DragDropEffects[] effects)
        {
            // Starting from Copy|Move|Link means an empty array returns all three, and Scroll
            // never survives the AND. Example: Copy|Move and Move|Link give Move.
            DragDropEffects effect = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;

            foreach (DragDropEffects eff in effects)
                effect = effect & eff;

            return effect;
        }

        /// <summary>
        /// Returns <see cref="System.Windows.Forms.DragDropEffects"/> for the specified standard control.
        /// </summary>
        /// <param name="ctrl">Control object to process. Control may shows the selected text on the screen.</param>
        /// <returns><see cref="System.Windows.Forms.DragDropEffects"/> for this standard control</returns>
        public static DragDropEffects GetSourceEffectsFromStandardControl(Control ctrl)
        {
            DragDropEffects effect = DragDropEffects.None;
            // A text selection is needed, and Move is added only when the text box is writable. A
            // null control fails every type test and yields None.
            if (ctrl is TextBoxBase) {
                if (((TextBoxBase)ctrl).SelectionLength > 0)
                {
                    effect = DragDropEffects.Copy;
                    if (!((TextBoxBase)ctrl).ReadOnly)
                        effect |= DragDropEffects.Move;
                }
            } else if (ctrl is ComboBox) {
                // A DropDownList combo is never a source. Move here depends on Enabled rather than
                // on a read-only flag.
                if (((ComboBox)ctrl).DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    if (((ComboBox)ctrl).SelectionLength > 0)
                    {
                        effect = DragDropEffects.Copy;
                        if (((ComboBox)ctrl).Enabled)
                            effect |= DragDropEffects.Move;
                    }
                }
            } else if (ctrl is ListBox || ctrl is ListView || ctrl is TreeView) {
                // List, list view and tree view offer Copy even without a selection, in which case
                // CopyFromStandardControl sets no text.
                effect = DragDropEffects.Copy;
            }
            return effect;
        }

        /// <summary>
        /// Gets Drag Drop Effects from standrad control.
        /// </summary>
        /// <param name="ctrl">Control.</param>
        /// <param name="dataObj">Data object.</param>
        /// <returns>
        /// DragDropEffects
        /// </returns>
        public static DragDropEffects GetTargerEffectsFromStandardControl(Control ctrl, IDataObject dataObj)
        {
            DragDropEffects effect = DragDropEffects.None;

            // Only string data is accepted, and only text boxes and editable combos can receive
            // it. List, list view and tree view always give None.
            if (ctrl != null && dataObj != null && dataObj.GetDataPresent(typeof(string)))
            {
                if (ctrl is TextBoxBase)
                {
                    if (!((TextBoxBase)ctrl).ReadOnly)
                        effect = DragDropEffects.Copy | DragDropEffects.Move;
                }
                else if (ctrl is ComboBox)
                {
                    if (((ComboBox)ctrl).DropDownStyle != ComboBoxStyle.DropDownList)
                        effect = DragDropEffects.Copy | DragDropEffects.Move;
                }
            }
            return effect;
        }

        /// <summary>
        /// Copy selected data from standard control to data object.
        /// </summary>
        /// <param name="dtaObj">Data object to fill on Copy action</param>
        /// <param name="ctrl">Standard control to copy data from.</param>
        public static void CopyFromStandardControl(DataObject dtaObj, Control ctrl)
        {
            string text = null;

            if (ctrl is TextBoxBase)
                text = ((TextBoxBase)ctrl).SelectedText;
            else if (ctrl is ComboBox)
                text = ((ComboBox)ctrl).SelectedText;
            else if (ctrl is ListBox)
            {
                // For a ListBox only the single SelectedItem is used, through its ToString.
                if (((ListBox)ctrl).SelectedItem != null)
                    text = ((ListBox)ctrl).SelectedItem.ToString();
            }
            else if (ctrl is ListView)
            {
                // Selected ListView items are joined with CRLF. While the collected text is still
                // empty, no separator is written, so items with empty text add nothing.
                ListView.SelectedListViewItemCollection items = ((ListView)ctrl).SelectedItems;
                text = string.Empty;
                foreach (ListViewItem item in items)
                {
                    if (text != "")
                        text += "\r\n";
                    text += item.Text;
                }
            }
            else if (ctrl is TreeView)
            {
                if (((TreeView)ctrl).SelectedNode != null)
                    text = ((TreeView)ctrl).SelectedNode.Text;
            }

            // Nothing is put on the data object when there is no text, so dtaObj is only touched
            // when text exists.
            if (!string.IsNullOrEmpty(text))
                dtaObj.SetText(text);
        }

        /// <summary>
        /// Copy selected data from standard control
        /// </summary>
        /// <param name="ctrl">Standard control to copy data from.</param>
        /// <returns>DataObject with selected data.</returns>
        public static DataObject CopyFromStandardControl(Control ctrl)
        {
            DataObject dtaObj = new DataObject();
            CopyFromStandardControl(dtaObj, ctrl);

            return dtaObj;
        }

        /// <summary>
        /// Copy selected data from standard control to data object and then delete it.
        /// </summary>
        /// <param name="dtaObj">Data object to fill on Copy action</param>
        /// <param name="ctrl">Standard control to copy data from.</param>
        public static void CutFromStandardControl(DataObject dtaObj, Control ctrl)
        {
            // Only text boxes and combos can be cut, and other controls leave dtaObj untouched. A
            // read-only text box is not cut at all.
            if (ctrl is TextBoxBase)
            {
                TextBoxBase edt = (TextBoxBase)ctrl;
                if (!edt.ReadOnly)
                {
                    string text = edt.SelectedText;

                    if (!string.IsNullOrEmpty(text))
                    {
                        // The selection is removed before the text is placed on dtaObj.
                        edt.SelectedText = "";
                        dtaObj.SetText(text);
                    }
                }
            }
            else if (ctrl is ComboBox)
            {
                ComboBox cb = (ComboBox)ctrl;

                string text = cb.SelectedText;

                // An empty selection leaves both the combo and dtaObj unchanged.
                if (!string.IsNullOrEmpty(text))
                {
                    cb.SelectedText = "";
                    dtaObj.SetText(text);
                }
            }
        }

        /// <summary>
        /// Copy selected data from standard control and then delete it.
        /// </summary>
        /// <param name="ctrl">Standard control to copy data from.</param>
        /// <returns>DataObject with selected data.</returns>
        public static DataObject CutFromStandardControl(Control ctrl)
        {
            DataObject dtaObj = new DataObject();
            CutFromStandardControl(dtaObj, ctrl);

            return dtaObj;
        }

        /// <summary>
        /// Paste data from data object to standard control
        /// </summary>
        /// <param name="ctrl">Control to pase DataObject to</param>
        /// <param name="dtaObj">DataObject with data to paste</param>
        public static void PasteToStandardControl(Control ctrl, IDataObject dtaObj)
        {
            // Paste needs string data, and read-only text boxes and DropDownList combos ignore it.
            if (ctrl != null && dtaObj != null && dtaObj.GetDataPresent(typeof(string)))
            {
                if (ctrl is TextBoxBase)
                {
                    TextBoxBase edt = (TextBoxBase)ctrl;
                    if (!edt.ReadOnly)
                    {
                        string text = (string)dtaObj.GetData(typeof(string));
                        // Assigning SelectedText replaces the current selection, or inserts at the
                        // caret when nothing is selected.
                        edt.SelectedText = text;
                    }
                }
                else if (ctrl is ComboBox)
                {
                    ComboBox cb = (ComboBox)ctrl;
                    if (cb.DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        string text = (string)dtaObj.GetData(typeof(string));
                        cb.SelectedText = text;
                    }
                }
            }
        }



        /// <summary>
        /// Evaluates a referred data object.
        /// </summary>
        /// <param name="ID">ID of the object</param>
        /// <returns>Referred object</returns>
        public static object ReferredObjectByID(string ID)
        {
            return ReferredObjectByID(ID, CDataAccessServiceProvider.Instance);
        }


        /// <summary>
        /// Evaluates a referred data object.
        /// </summary>
        /// <param name="ID">ID of the object</param>
        /// <param name="dataAccessSP">CDataAccessServiceProvider instance</param>
        /// <returns>Referred object</returns>
        public static object ReferredObjectByID(string ID, CDataAccessServiceProvider dataAccessSP)
        {
            // One trailing "CPY" or "OLD" marker is cut off before the lookup, so "A17CPY" becomes
            // "A17". "CPYCPY" loses only the last one, and a null ID throws here.
            if (ID.EndsWith("CPY") || ID.EndsWith("OLD"))
                ID = ID.Substring(0, ID.Length - 3);
            // The document root is searched first and the integration root only when the document
            // has no match. An ID present in both therefore resolves to the document object.
            object refObj = dataAccessSP.DocumentPort.DocumentRoot.GetObjectByID(ID);

            if (refObj == null)
                refObj = dataAccessSP.IntegrationPort.DocumentRoot.GetObjectByID(ID);

            return refObj;
        }

        /// <summary>
        /// Clears the clipboard.
        /// </summary>
        public static void ClearClipboard()
        {
            // The clipboard is replaced with an empty DataObject.
            System.Windows.Forms.Clipboard.SetDataObject(new System.Windows.Forms.DataObject());
        }

        /// <summary>
        /// Determines if the control needs a special handling for drag-and-drop
        /// </summary>
        /// <param name="ctrl">Control to check</param>
        /// <returns>True if the control does not support standard drag-and-drop and a special handling is required</returns>
        public static bool IsSupportedStandardControl(Control ctrl)
        {
            // True for the five control kinds the standard-control helpers handle, and false for
            // null.
            if (ctrl is TextBoxBase || ctrl is ComboBox || ctrl is ListBox || ctrl is ListView || ctrl is TreeView)
                return true;

            return false;
        }

        /// <summary>
        /// Subscribes context change events for a standard control
        /// </summary>
        /// <param name="ctrl">Standard control</param>
        /// <param name="keyUpHandler">KeyEventHandler for KeyUp event</param>
        /// <param name="mouseUpHandler">MouseEventHandler for MouseUp event</param>
        /// <param name="selectionChangedHandler">EventHandler for specific events (SelectionChanged for RTF or EditChanged for ComboBoxEx) </param>
        public static void SubscribeContextChangedEventsToStandardControl(Control ctrl, KeyEventHandler keyUpHandler, MouseEventHandler mouseUpHandler, EventHandler selectionChangedHandler)
        {
            // Any exception while attaching is swallowed, and handlers attached before it stay
            // attached.
            try
            {
                // RichTextBox derives from TextBoxBase, so it must be tested first. It gets only
                // the selection handler, not KeyUp or MouseUp.
                if (ctrl is RichTextBox)
                {
                    RichTextBox rtb = ctrl as RichTextBox;
                    rtb.SelectionChanged += selectionChangedHandler;
                }
                else if (ctrl is TextBoxBase)
                {
                    TextBoxBase txt = ctrl as TextBoxBase;
                    txt.KeyUp += keyUpHandler;
                    txt.MouseUp += mouseUpHandler;
                }
                else if (ctrl is ComboBox)
                {
                    ComboBox combo = ctrl as ComboBox;
                    // DropDownList combos get no handlers. The unsubscribe method repeats the same
                    // tests so its removals mirror these additions.
                    if (combo.DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        combo.KeyUp += keyUpHandler;
                        combo.MouseUp  += mouseUpHandler;
                        if (ctrl is ComboBoxEx)
                        {
                            ((ComboBoxEx)ctrl).EditChanged += selectionChangedHandler;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Unsubscribes context change events for a standard control
        /// </summary>
        /// <param name="ctrl">Standard control</param>
        /// <param name="keyUpHandler">KeyEventHandler for KeyUp event</param>
        /// <param name="mouseUpHandler">MouseEventHandler for MouseUp event</param>
        /// <param name="selectionChangedHandler">EventHandler for specific events (SelectionChanged for RTF or EditChanged for ComboBoxEx)</param>
        public static void UnsubscribeContextChangedEventsToStandardControl(Control ctrl, KeyEventHandler keyUpHandler, MouseEventHandler mouseUpHandler, EventHandler selectionChangedHandler)
        {
            try
            {
                // The branches mirror the subscribe method, and removing a handler that was never
                // added does nothing for .NET events.
                if (ctrl is RichTextBox)
                {
                    RichTextBox rtb = ctrl as RichTextBox;
                    rtb.SelectionChanged -= selectionChangedHandler;
                }
                else if (ctrl is TextBoxBase)
                {
                    TextBoxBase txt = ctrl as TextBoxBase;
                    txt.KeyUp -= keyUpHandler;
                    txt.MouseUp -= mouseUpHandler;
                }
                else if (ctrl is ComboBox)
                {
                    ComboBox combo = ctrl as ComboBox;
                    if (combo.DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        combo.KeyUp -= keyUpHandler;
                        combo.MouseUp -= mouseUpHandler;
                        if (ctrl is ComboBoxEx)
                        {
                            ((ComboBoxEx)ctrl).EditChanged -= selectionChangedHandler;
                        }
                    }
                }
            }
            catch { }
        }

        #endregion
    }
}

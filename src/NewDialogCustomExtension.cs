/*
 * Abstract hook through which a subclass customizes the new-document dialog: it supplies the icon
 * type, captions, document items and mode setup, and can react to selection, location and name
 * changes or reject a result in ValidateData. The dialog must call SetDialogReference before
 * OnLocationChange or any dialog-backed property is used, since they read the stored dialog and
 * callback.
 */
using System;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Registration;

namespace ELDENIA.ADK.UI
{
    public abstract class NewDialogCustomExtension
    {
        private NewDialog m_dialog;
        private DocumentItem m_item;

        private Action m_dialogOnLocationChange;

        public abstract IconType IconType { get; }
        public abstract NewDialogCaptions DialogCaptions { get; }

        public abstract DocumentItem[] DocumentListItems();

        public abstract void SetNewDialogMode();

        internal void SetDialogReference(NewDialog dialog, Action onLocationChange)
        {
            m_dialog = dialog;
            m_dialogOnLocationChange = onLocationChange;
        }

        public virtual void OnSelectedDocumentChange(DocumentItem item) { }
        /// <summary>
        /// The base version runs the callback given to SetDialogReference; an override that skips
        /// base skips that callback.
        /// </summary>
        public virtual void OnLocationChange(string location)
        {
            m_dialogOnLocationChange();
        }
        public virtual  void OnNameChange(string name)
        {
            // Needs CurrentDocument to be set first; only items with a LocationControl are told of
            // the new name.
            if(CurrentDocument.LocationControl != null)
            {
                CurrentDocument.LocationControl._NameChangedInternal();
            }
        }

        /// <summary>
        /// The default accepts every item and result.
        /// </summary>
        public virtual bool ValidateData(DocumentItem item,DialogResult result) { return true; }

        public virtual DocumentItem CurrentDocument
        {
            get { return m_item; }
            set
            {
                m_item = value;
                OnSelectedDocumentChange(m_item);
            }
        }

        protected NewDialog Dialog { get { return m_dialog; } }

        protected string Name
        {
            get { return m_dialog.Document.Name; }
            // Writes the document's name and the ebName text box together so both show the same
            // value.
            set { m_dialog.Document.Name = m_dialog.ebName.Text = value; }
        }

        public Button OKButton
        {
            get { return m_dialog.btnOK; }
        }

        public Label LocationLabel
        {
            get { return m_dialog.lblLocation; }
        }

        public CheckBox CreateDirectoryForDocumentCheckBox
        {
            get { return m_dialog.chkDocDir; }
        }

        public bool ShowTypesDescriptions
        {
            get { return m_dialog.ShowTypesDescriptions; }
            set { m_dialog.ShowTypesDescriptions = value; }
        }
    }
}

/*
 * Carries the caption texts for the new-document dialog: its title, the name and location edit
 * boxes, the document-type list, the description box and the OK and Cancel buttons.
 */
namespace ELDENIA.ADK.UI
{
    public class NewDialogCaptions
    {
        public string DialogName;
        public string NameEditBox;
        public string LocationEditBox;
        public string DocumentTypesBox;
        public string DescriptionBox;
        public string OKButton;
        public string CancelButton;

        /// <summary>
        /// Each argument is stored unchecked in the field of the same name, so a null caption stays
        /// null.
        /// </summary>
        public NewDialogCaptions(string DialogName, string NameEditBox, string LocationEditBox, string DocumentTypesBox, string DescriptionBox, string OKButton, string CancelButton)
        {
            this.DialogName = DialogName;
            this.NameEditBox = NameEditBox;
            this.LocationEditBox = LocationEditBox;
            this.DocumentTypesBox = DocumentTypesBox;
            this.DescriptionBox = DescriptionBox;
            this.OKButton = OKButton;
            this.CancelButton = CancelButton;
        }
    }
}

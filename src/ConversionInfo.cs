/*
 * Holds the inputs and results of one document conversion: the source document, the destination
 * folder, an optional progress callback, a log and a list of output documents that grows as they
 * are added. A converter appends results through AddOutputDocument, and readers pick them out by
 * DocumentType with GetFirstOutputDocument or GetOutputDocuments. Both lookups throw while no
 * output list has been set.
 */
using System;
using System.Collections;
using System.IO; // For Path class


namespace ELDENIA.ADK.UI
{
    //------------------------------------------------------------------  
    public class ConversionInfo
    {
        /// <summary>
        /// Holds a full DocumentInfo (path plus type). The one-argument constructor fills it with
        /// the given path typed Native and uses that path's directory as DestinationDirectoryName.
        /// </summary>
        public DocumentInfo SourceDocumentPath;
        public string  DestinationDirectoryName;
        public ConversionProgressNotificationDelegate ProgressNotificationDelegate;
        /// <summary>
        /// Both constructors leave it null, and DocumentManagementBase.ConvertDocumentInternal also
        /// resets it to null.
        /// </summary>
        public string[] ConversionLog;

        /// <summary>
        /// Null until AddOutputDocument or a caller assigns it.
        /// DocumentManagementBase.ConvertDocument replaces it with the source and its backup before
        /// converting.
        /// </summary>
        public DocumentInfo[] OutputDocuments;
        
        //------------------------------------------------------------------  
        public ConversionInfo(string sourceDocument)
            : this( new DocumentInfo(sourceDocument, DocumentType.Native), 
                    Path.GetDirectoryName(sourceDocument), 
                    null)
        { }
        //--------------------------------------------------------------
        public ConversionInfo( DocumentInfo sourceDocument, 
                               string destinationDir, 
                               ConversionProgressNotificationDelegate progressNotificationDelegate)
        {
            this.SourceDocumentPath         = sourceDocument;
			this.DestinationDirectoryName   = destinationDir;
			this.ProgressNotificationDelegate = progressNotificationDelegate;
            this.ConversionLog = null;
		}
        //--------------------------------------------------------------
        public void AddOutputDocument(DocumentInfo outputDocument)
        {
            // Each call allocates a new array exactly one slot longer and copies the old entries
            // into it. For example, with 2 entries the new array has length 3 and the new document
            // lands at index 2. Appending n documents therefore copies O(n²) entries in total.
            int iArraySize = 1;

            if (this.OutputDocuments != null)
                iArraySize = this.OutputDocuments.Length + 1;

            DocumentInfo[] arrNewOutputDocuments = new DocumentInfo[iArraySize];
            if (this.OutputDocuments != null)
                this.OutputDocuments.CopyTo(arrNewOutputDocuments, 0);
            arrNewOutputDocuments[iArraySize - 1] = outputDocument;

            this.OutputDocuments = arrNewOutputDocuments;
        }
        //--------------------------------------------------------------
        public DocumentInfo GetFirstOutputDocument(DocumentType type)
        {
            if (this.OutputDocuments != null)
            {
                foreach (DocumentInfo outDocument in this.OutputDocuments)
                {
                    // Returns the earliest match in insertion order. With no match, control falls
                    // through to the exception below, the same as when the list is null.
                    if (outDocument.DocumentType.Equals(type))
                        return outDocument;
                }
            }

            throw new System.Exception("No output file of document type '" + type.ToString() + "' found.");
        }
        //--------------------------------------------------------------
        public DocumentInfo[] GetOutputDocuments(DocumentType type)
        {
            if (this.OutputDocuments != null)
            {
                ArrayList result = new ArrayList();

                foreach (DocumentInfo outDocument in this.OutputDocuments)
                {
                    if (outDocument.DocumentType.Equals(type))
                    {
                        result.Add(outDocument);
                    }
                }

                // Unlike GetFirstOutputDocument, a list that is set but has no matching entry
                // yields an empty array, not an exception.
                return (DocumentInfo[])result.ToArray(typeof(DocumentInfo));
            }

            throw new System.Exception("No output file of document type '" + type.ToString() + "' found.");
        }
    }
}

/*
 * A serializable value type pairing a document path with its DocumentType, an optional tag and a
 * link flag. The shorter constructors default to Native, no tag and not a link. As a struct it is
 * copied on assignment, so changing a field on a copy leaves the original unchanged.
 */
using System;

namespace ELDENIA.ADK.UI
{
    //------------------------------------------------------------------  
    [Serializable]
    public struct DocumentInfo
    {
        public string         DocumentPath;     // document path
        public DocumentType   DocumentType;     // type of the document
        public string         Tag;
        public bool           IsLink;

        public DocumentInfo(string documentPath)
            : this(documentPath, DocumentType.Native, null, false)
        {}

        public DocumentInfo(string documentPath, DocumentType documentType)
            : this(documentPath, documentType, null, false)
        { }

        public DocumentInfo(string documentPath, DocumentType documentType, string tag, bool isLink)
        {
            this.DocumentPath = documentPath;
            this.DocumentType = documentType;
            this.Tag          = tag;
            this.IsLink       = isLink;
        }

    }
}

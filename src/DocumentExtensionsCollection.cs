/*
 * A case-insensitive map from file extension to DocumentExtensionInfo, built once from a sequence
 * of registry nodes. Keys are upper-cased both when stored and when looked up, so "xyz" and "XYZ"
 * find the same entry. Keys and Values return array copies, or null when the collection is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.Resources;

namespace ELDENIA.ADK.UI
{
    //------------------------------------------------------------------  
    public class DocumentExtensionsCollection
    {
        /// <summary>
        /// ListDictionary scans its entries on each lookup, so lookup cost grows with the number of
        /// extensions.
        /// </summary>
        private ListDictionary m_InnerList;

        //--------------------------------------------------------------
        internal DocumentExtensionsCollection(IEnumerable<CRegistryNode> documentExtensions, ResourceManager resourceManager)
        {
            this.m_InnerList = new ListDictionary();
            
            if (documentExtensions != null)
            {
                foreach(CRegistryNode documentExtension in documentExtensions)
                {
                    // ListDictionary.Add throws ArgumentException on a duplicate key. Two nodes
                    // whose extensions differ only in case therefore abort construction of the
                    // whole collection.
                    this.m_InnerList.Add(documentExtension.Attributes["fileExtension"].ToUpper(), new DocumentExtensionInfo(documentExtension, resourceManager));
                }
            }
        }
        //--------------------------------------------------------------
        public DocumentExtensionInfo this[string key]
        {
            get
            {
                // Returns null for an unknown extension instead of throwing. A null key throws on
                // ToUpper.
                key = key.ToUpper();
                if (this.m_InnerList.Contains(key))
                    return this.m_InnerList[key] as DocumentExtensionInfo;

                return null;
            }
        }
        //--------------------------------------------------------------
        public bool Contains(string key)
        {
            return this.m_InnerList.Contains(key.ToUpper());
        }
        //--------------------------------------------------------------
        public int Count
        {
            get
            {
                return this.m_InnerList.Count;
            }
        }
        //--------------------------------------------------------------
        public string[] Keys
        {
            get
            {
                // Returns null rather than an empty array when there are no entries, so callers
                // check for null before iterating. Values below behaves the same way.
                if (this.m_InnerList.Count > 0)
                {
                    string[] arrKeys = new string[this.m_InnerList.Count];
                    m_InnerList.Keys.CopyTo(arrKeys, 0);

                    return arrKeys;
                }

                return null;
            }
        }
        //--------------------------------------------------------------
        public DocumentExtensionInfo[] Values
        {
            get
            {
                if (this.m_InnerList.Count > 0)
                {
                    DocumentExtensionInfo[] arrValues = new DocumentExtensionInfo[this.m_InnerList.Count];
                    this.m_InnerList.Values.CopyTo(arrValues, 0);

                    return arrValues;
                }

                return null;
            }
        }
    }
    //------------------------------------------------------------------  
}

using System;
using System.Windows.Forms;
using ELDENIA.ADK;
using System.Drawing;

namespace ELDENIA.ADK.UI.Services
{
  public class PictureItem
  {
    private int m_index;
    private string m_key;
    private System.Drawing.Image m_img;
    PictureSize m_size;

    /// <summary>
    /// This constructor uses an imagelist as the image supplier for the
    /// service.
    /// </summary>
    /// <param name="key">
    /// The key the stored image will later be known by within the service.
    /// </param>
    /// <param name="il">
    /// The source imagelist.
    /// </param>
    /// <param name="index">
    /// The index within the image list of the image to be retrieved and stored
    /// using the key.
    /// </param>
    /// <param name="size">
    /// Size of image in the imagelist.
    /// </param>
    public PictureItem(string key, System.Windows.Forms.ImageList il, int index, PictureSize size)
    {
      m_key = key;
      m_index = index;
      // The image is fetched here, not on each Image read; an index outside the imagelist throws.
      m_img = il.Images[index];
      m_size = size;
    }

    /// <summary>
    /// This constructor stores only the key; no image is supplied.
    /// </summary>
    /// <param name="key">
    /// The key the stored image will later be known by within the service.
    /// </param>
    public PictureItem(string key)
    {
      m_key = key;
      // -1 marks an item built without an imagelist, and Image stays null.
      m_index = -1;
      m_img = null;
      // Key-only items default to 16x16.
      m_size = PictureSize.ps16x16;
    }

    /// <summary>
    /// This constructor stores only the key and size; no image is supplied.
    /// </summary>
    /// <param name="key">
    /// The key the stored image will later be known by within the service.
    /// </param>
    /// <param name="size">
    /// Size of image in ADK
    /// </param>
    public PictureItem(string key, PictureSize size)
    {
      m_key = key;
      m_index = -1;
      m_img = null;
      m_size = size;
    }

    public string Key
    {
      get
      {
        return m_key;
      } // get
    } // Key

    /// <summary>
    /// -1 when the item was built without an imagelist.
    /// </summary>
    public int Index
    {
      get
      {
        return m_index;
      } // get
    } // Index

    /// <summary>
    /// Null for items built from a key alone; callers must check before drawing.
    /// </summary>
    public System.Drawing.Image Image
    {
      get
      {
        return m_img;
      } // get
    } // Image

    public PictureSize Size
    {
      get
      {
        return m_size;
      } // get
    } // Size
  }  
}

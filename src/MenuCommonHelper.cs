using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace ELDENIA.ADK.UI {
	/// <summary>
	/// Common Helper methods
	/// </summary>
	public class MenuCommonHelper
	{
		public MenuCommonHelper()
		{
		}

		// load an embedded bitmap strip into an image list
		public static ImageList LoadBitmapStrip(System.Type assemblyType, string imageName, 
			Size imageSize, bool makeTransparent, Point transparentPixel)
		{
			ImageList images = new ImageList();

			// set the ImageSize
			images.ImageSize = imageSize;

			// get the resource stream (namespace+path.filename)
			Assembly thisAssembly = Assembly.GetAssembly(assemblyType);
			// An unknown resource name returns null, which makes the Bitmap constructor throw.
			Stream stream = thisAssembly.GetManifestResourceStream(imageName);

			// load the bitmap into an imagelist
			Bitmap bitmap = new Bitmap(stream);
			if(makeTransparent)
			{
				// The point must lie inside the bitmap, or GetPixel throws.
				Color left = bitmap.GetPixel(transparentPixel.X, transparentPixel.Y);
				bitmap.MakeTransparent(left);
			}
			// Splits the strip by ImageSize width: a 160x16 strip at 16x16 gives ten images.
			images.Images.AddStrip(bitmap);
			return images;
		}

		/// <summary>
		/// Preserves the ampersand values
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string AmpersandVisible(string text)
		{
			// Doubling stops WinForms treating & as a mnemonic marker, so "Save & Exit" shows a
			// literal ampersand.
			return text.Replace("&", "&&");
		}

	}
}

/*
 * Keeps four WinForms image lists (16x16, 24x16, 32x16, 32x32), each paired with an IconDictionary
 * that maps a string key to an index in that list and to the package that supplied the image.
 * Images come in from IconResource attributes on a package's assembly, found through the
 * registry's iconLibrary nodes, or from direct Add calls. Grayscale, disabled, overlaid and
 * two-part images are built on first request from 16x16 or 32x32 sources and cached under prefixed
 * keys. Lookups of missing keys fall back to the "Blank" entry loaded from the default package in
 * the constructor. A nested state rule loads document package icons when a document loads and
 * removes them when it unloads, renumbering the remaining entries.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.States;
using ComCtrlsNet;

// The icons of the Application package (blank placeholders where no art exists).
[assembly: IconResource("Blank", IconType.M16x16, "Blank.bmp")]
[assembly: IconResource("Blank", IconType.M32x32, "Blank32.bmp")]
[assembly: IconResource("windowdefault", IconType.M16x16, "windowdefault.bmp")]

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// The constructor reads the Instance of the registry, data access and state providers and
	/// queries the registry at once, so those providers have to be available before this one is
	/// built.
	/// </summary>
	[ServiceProvider(ServiceStartup.Automatic, new string[] {"CRegistryServiceProvider", "CDataAccessServiceProvider", "CStateServiceProvider"})]
	public class GraphicsServiceProvider : IDisposable
	{
		// Used only to find the service manager's default package; m_registry supplies the
		// iconLibrary nodes and m_dataaccess the document packages read by the state rule.
		protected CServiceManager m_manager;
		protected CRegistryServiceProvider m_registry;
		protected CDataAccessServiceProvider m_dataaccess;
		protected CStateServiceProvider m_state;

		// Icon caches for GetIcon and GetIcon32x32, keyed like the dictionaries; each holds icons
		// converted from the matching image list's bitmaps.
		private IconLibrary m_iconLib;
		private IconLibrary m_iconLib32x32;
		// Each dictionary's entries store indexes into the image list of the same size, so an
		// image and its entry must always be added and removed together.
		private IconDictionary m_dict;
		private IconDictionary m_dict24x16;
		private IconDictionary m_dict32x16;
		private IconDictionary m_dict32x32;

		public ImageList ImageList;
		public ImageList ImageList32x16;
		public ImageList ImageList24x16;
		public ImageList ImageList32x32;

		// The image lists and dictionaries are created before LoadPackageIconResources runs,
		// because loading appends to ImageList and ImageList32x32; the default package loaded here
		// supplies the "Blank" images that the lookup fallbacks rely on.
		public GraphicsServiceProvider()
		{
			m_manager = CServiceManager.Instance;
			m_iconLib = new IconLibrary();
			m_iconLib32x32 = new IconLibrary();

			ImageList = new ImageList();
			ImageList.ColorDepth = ColorDepth.Depth24Bit;
			ImageList.ImageSize = new Size(16, 16);
			ImageList.TransparentColor = Color.Transparent;

			m_dict = new IconDictionary();

			ImageList24x16 = new System.Windows.Forms.ImageList();
			ImageList24x16.ColorDepth = ColorDepth.Depth24Bit;
			ImageList24x16.ImageSize = new Size(24, 16);
			ImageList24x16.TransparentColor = Color.Transparent;

			m_dict24x16 = new IconDictionary();

			ImageList32x16 = new System.Windows.Forms.ImageList();
			ImageList32x16.ColorDepth = ColorDepth.Depth24Bit;
			ImageList32x16.ImageSize = new Size(32, 16);
			ImageList32x16.TransparentColor = Color.Transparent;

			m_dict32x16 = new IconDictionary();

			ImageList32x32 = new ImageList();
			ImageList32x32.ColorDepth = ColorDepth.Depth24Bit;
			ImageList32x32.ImageSize = new System.Drawing.Size(32, 32);
			ImageList32x32.TransparentColor = System.Drawing.Color.Transparent;

			m_dict32x32 = new IconDictionary();


			m_registry = CRegistryServiceProvider.Instance;
			m_dataaccess = CDataAccessServiceProvider.Instance;
			m_state = CStateServiceProvider.Instance;

			LoadPackageIconResources(CServiceManager.DefaultPackage);
		}

		// Disposes the icon libraries, which dispose the icons they hold, and all four image
		// lists.
		void IDisposable.Dispose()
		{
			m_iconLib.Dispose();
			m_iconLib32x32.Dispose();
			ImageList.Dispose();
			ImageList24x16.Dispose();
			ImageList32x16.Dispose();
			ImageList32x32.Dispose();
		}

		#region public properties
		// Returns the object the service manager holds under this type.
		public static GraphicsServiceProvider Instance 
		{
			get 
			{
				return (GraphicsServiceProvider)CServiceManager.Instance.Services[typeof(GraphicsServiceProvider)];
			}
		}

		public IconDictionary Icons16x16
		{
			get
			{
				return m_dict;
			}
		}

		public IconDictionary Icons24x16
		{
			get
			{
				return m_dict24x16;
			}
		}

		public IconDictionary Icons32x16
		{
			get
			{
				return m_dict32x16;
			}
		}

		public IconDictionary Icons32x32
		{
			get
			{
				return m_dict32x32;
			}
		}
		#endregion

		#region public methds
		// Only the first iconLibrary node of the package is used, and only the first attribute
		// with the given ID is loaded.
		public void LoadPackageIconResource(string packageId, string iconID)
		{
			foreach(CRegistryNode node in m_registry.SelectNodes("//applicationPackages/package[@id='" + packageId + "']/resources/iconLibrary"))
			{
				string assembly = node.Attributes["assembly"];
				LoadIconResource(ReflectionHelper.ProbeAssembly(assembly), packageId, iconID);
				break;
			}
		}

		// Every iconLibrary node of the package is probed; IDs already present are skipped, so
		// loading the same package twice adds nothing.
		public void LoadPackageIconResources(string packageId)
		{
			foreach(CRegistryNode node in m_registry.SelectNodes("//applicationPackages/package[@id='" + packageId + "']/resources/iconLibrary"))
			{
				string assembly = node.Attributes["assembly"];
				LoadIconResources(ReflectionHelper.ProbeAssembly(assembly), packageId);
			}
		}

		protected void LoadIconResources(System.Reflection.Assembly assembly, string packageId)
		{
			// Attributes are read with inherit set to true, and each passes through
			// LoadIconResourceFromAttribute so its duplicate check applies.
			IconResourceAttribute[] iraAttributes = (IconResourceAttribute[])
				assembly.GetCustomAttributes(typeof(IconResourceAttribute), true);
			foreach(IconResourceAttribute ira in iraAttributes)
				LoadIconResourceFromAttribute(assembly, packageId, ira);
		}

		protected void LoadIconResource(System.Reflection.Assembly assembly, string packageId, string iconID)
		{
			IconResourceAttribute[] iraAttributes = (IconResourceAttribute[])
				assembly.GetCustomAttributes(typeof(IconResourceAttribute), true);
			foreach(IconResourceAttribute ira in iraAttributes)
			{
				// Plain string equality, so the ID match is case sensitive.
				if(ira.ID == iconID)
				{
					LoadIconResourceFromAttribute(assembly, packageId, ira);
					break;
				}
			}
		}

		protected void LoadIconResourceFromAttribute(System.Reflection.Assembly assembly, string packageId, IconResourceAttribute ira)
		{
			// Only M16x16 and M32x32 are handled; any other IconType is ignored. The first package
			// to register an ID keeps it, and a later one with the same ID is skipped without
			// notice. "Blank" can appear in both dictionaries because each size has its own.
			switch(ira.Type)
			{
				case IconType.M16x16:
					if(!m_dict.Contains(ira.ID))
					{
						ImageList.Images.Add(ResourceHelper.LoadBitmap(assembly, ira.FileName));
						// Count - 1 is taken right after Add, so the entry points at the image
						// just appended.
						m_dict.Add(new IconItem(new PictureItem(ira.ID, ImageList, ImageList.Images.Count - 1, PictureSize.ps16x16), packageId));
					}
					break;

				case IconType.M32x32:
					if(!m_dict32x32.Contains(ira.ID))
					{
						ImageList32x32.Images.Add(ResourceHelper.LoadBitmap(assembly, ira.FileName));
						m_dict32x32.Add(new IconItem(new PictureItem(ira.ID, ImageList32x32, ImageList32x32.Images.Count - 1, PictureSize.ps32x32), packageId));
					}
					break;
			}
		}

		// Only the 16x16 and 32x32 pairs are processed; the 24x16 and 32x16 composites stay in
		// place.
		protected void UnloadIconResources()
		{
			UnloadIconResources(m_dict, ImageList);
			UnloadIconResources(m_dict32x32, ImageList32x32);
		}

		/// <summary>
		/// Removes the icons of the document packages from a dictionary and its image list; the remaining icons get their new indexes.
		/// </summary>
		private void UnloadIconResources(IconDictionary dict, ImageList imageList)
		{
			ArrayList indices = new ArrayList();
			// Walks from the end so that removing the current entry shifts only positions already
			// visited.
			for(int i = dict.Count - 1; i >= 0; i--)
			{
				if(dict[i].PackageId != CServiceManager.DefaultPackage)
				{
					indices.Add(dict[i].Value);
					dict.Remove(dict[i]);
				}
			}
			// Sorted ascending and removed from the highest down, so each RemoveAt leaves the
			// pending indexes valid; with {2, 5}, removing 2 first would move the old 5 to 4.
			indices.Sort();
			for(int i = indices.Count - 1; i >= 0; i--)
				imageList.Images.RemoveAt((int)indices[i]);

			// Each surviving entry moves down by the number of removed indexes below it: with {2,
			// 5} removed, 7 becomes 5, 3 becomes 2 and 1 stays. The entry is replaced under the
			// same key, so it returns to the same sorted position and i stays valid.
			for(int i = 0; i < dict.Count; i++)
			{
				IconItem item = dict[i];
				int removedBefore = 0;
				foreach(int index in indices)
					if(index < item.Value)
						removedBefore++;
				if(removedBefore > 0)
				{
					dict.Remove(item);
					dict.Add(new IconItem(new PictureItem(item.Key, imageList, item.Value - removedBefore, item.PictureItem.Size), item.PackageId));
				}
			}
		}
		#endregion

		#region public methods

		#region for 16x16
		public bool ContainsImage16x16(string key)
		{
			return m_dict.Contains(key);
		}

		// A duplicate key throws before the null check; a null image returns null and adds
		// nothing. The entry is tagged with the default package, so unloading keeps it.
		public PictureItem AddImage16x16(string key, Image image)
		{
			if(m_dict.Contains(key))
				throw new ArgumentException("Image associtated with this key already exists.", "key");

			if(image == null)
				return null;

			ImageList.Images.Add(image);
			int index = ImageList.Images.Count - 1;
			PictureItem pi = new PictureItem(key, ImageList, index, PictureSize.ps16x16);
			m_dict.Add(new IconItem(pi, CServiceManager.DefaultPackage));

			return pi;
		}

		// Never -1: an unknown key yields the index of "Blank".
		public int GetPictureIndex(string key)
		{
			return GetPictureItem(key).Index;
		}

		// A null key fails Contains, so it also gets "Blank"; exceptions are reported and then
		// answered with "Blank" too.
		public PictureItem GetPictureItem(string key)
		{
			try
			{
				if(m_dict.Contains(key))
					return m_dict[key].PictureItem;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
			}
			return GetBlankPictureItem();
		}

		public PictureItem GetBlankPictureItem()
		{
			// BLANK is a part of DefaultPackage icon resources, it WILL have a valid value.
			return m_dict["Blank"].PictureItem;
		}

		// The converted icon is cached under the requested key, so an unknown key caches the
		// "Blank" icon and a later AddImage16x16 for that key does not change what is returned
		// here.
		public System.Drawing.Icon GetIcon(string key)
		{
			if(m_iconLib.Contains(key))
				return m_iconLib[key];

			Bitmap bmp = GetPictureItem(key).Image as Bitmap;
			if(bmp != null)
			{
				return m_iconLib.AddBitmap(key, bmp);
			}
			return null;
		}
		#endregion

		#region SHELL ICONS
		public int GetShellPictureIndex(string extension)
		{
			return GetShellPictureItem(extension).Index;
		}

		// Lower-casing makes ".TXT" and ".txt" share one "shell_" entry. A null extension throws
		// at ToLower, which is reported and answered with "Blank".
		public PictureItem GetShellPictureItem(string extension)
		{
			try
			{
				string key = "shell_" + extension.ToLower();
				if(m_dict.Contains(key))
					return m_dict[key].PictureItem;

				Bitmap bmp = System.Drawing.Bitmap.FromHicon(SH32.GetShellIcon16(extension).Handle);
				if(bmp == null)
					return GetBlankPictureItem();

				ImageList.Images.Add(bmp);
				int index = ImageList.Images.Count - 1;
				PictureItem pi = new PictureItem(key, ImageList, index, PictureSize.ps16x16);
				m_dict.Add(new IconItem(pi, CServiceManager.DefaultPackage));

				return pi;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
			}
			return GetBlankPictureItem();
		}
		#endregion

		#region Black and White bitmaps

		// Grayscale by averaging R, G and B and keeping alpha: (200, 100, 0) gives 300 / 3 = 100,
		// so (100, 100, 100). An unknown key yields a grayscale "Blank"; any exception, such as a
		// non-Bitmap image failing the cast, yields null.
		protected virtual Bitmap MakeBWBitmap(string key)
		{
			Bitmap bmp;
			try
			{
				Bitmap colorbmp = (Bitmap)GetPictureItem(key).Image;
				int width = colorbmp.Size.Width;
				int height = colorbmp.Size.Height;

				Bitmap bw1 = new Bitmap(width, height);

				for(int y = 0; y < height; y++)
				{
					for(int x = 0; x < width; x++)
					{
						Color c = colorbmp.GetPixel(x, y);
						// Integer division truncates, and the largest sum, 765, divides to 255, so
						// the byte cast never wraps.
						byte cSum = (byte) ((c.R + colorbmp.GetPixel(x, y).G + colorbmp.GetPixel(x, y).B) / 3);

						bw1.SetPixel(x, y, Color.FromArgb(colorbmp.GetPixel(x, y).A, cSum, cSum, cSum));
					}
				}

				bmp = bw1;
			}
			catch(Exception)
			{
				bmp = null;
			}
			return bmp;
		}

		// -1 when the grayscale bitmap cannot be made.
		public int GetBWPictureIndex(string key)
		{
			return IndexOf(GetBWPictureItem(key));
		}

		// Cached under "bw_" plus the key in the 16x16 dictionary. The new entry takes the source
		// image's package, so unloading a document package also removes images derived from its
		// icons.
		public PictureItem GetBWPictureItem(string key)
		{
			try
			{
				string bw_key = "bw_" + key;
				if(m_dict.Contains(bw_key))
					return m_dict[bw_key].PictureItem;

				Bitmap bmp = MakeBWBitmap(key);
				if(bmp == null)
					return null;

				ImageList.Images.Add(bmp);
				int index = ImageList.Images.Count - 1;
				PictureItem pi = new PictureItem(bw_key, ImageList, index, PictureSize.ps16x16);
				m_dict.Add(new IconItem(pi, GetPackageIdFromIconKey(key)));

				return pi;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
				return null;
			}
		}
		#endregion

		#region Disabled bitmaps

		// ControlPaint.DrawImageDisabled renders the source into a new bitmap of the same size;
		// the Graphics is disposed in the finally block even if drawing throws.
		protected virtual Bitmap MakeDisabledBitmap(string key)
		{
			Bitmap bmp;
			try
			{
				Bitmap colorbmp = (Bitmap)GetPictureItem(key).Image;
				int width = colorbmp.Size.Width;
				int height= colorbmp.Size.Height;

				Bitmap dsbl = new Bitmap(width, height);
				Graphics g = Graphics.FromImage(dsbl);
				try
				{
					ControlPaint.DrawImageDisabled(g, colorbmp, 0, 0, Color.Empty);
				}
				finally
				{
					if(g != null)
						g.Dispose();
				}

				bmp = dsbl;
			}
			catch(Exception)
			{
				bmp = null;
			}
			return bmp;
		}

		public int GetDisabledPictureIndex(string key)
		{
			return IndexOf(GetDisabledPictureItem(key));
		}

		// Cached under the "ds_" prefix in the 16x16 dictionary and tagged with the source image's
		// package.
		public PictureItem GetDisabledPictureItem(string key)
		{
			try
			{
				string ds_key = "ds_" + key;
				if(m_dict.Contains(ds_key))
					return m_dict[ds_key].PictureItem;

				Bitmap bmp = MakeDisabledBitmap(key);
				if(bmp == null)
					return null;

				ImageList.Images.Add(bmp);
				int index = ImageList.Images.Count - 1;
				PictureItem pi = new PictureItem(ds_key, ImageList, index, PictureSize.ps16x16);
				m_dict.Add(new IconItem(pi, GetPackageIdFromIconKey(key)));

				return pi;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
				return null;
			}
		}
		#endregion

		#region Overlayed pictures
		// The canvas is fixed at 16x16. An overlay pixel whose ARGB is 0 (fully transparent black)
		// lets the original show through; any other overlay pixel replaces it. A source smaller
		// than 16x16 makes GetPixel throw, and the result is null.
		protected virtual Bitmap MakeOverlayedBitmap(string overlay_key, string key)
		{
			Bitmap bmpNew;
			try
			{
				bmpNew = new Bitmap(16, 16);
				Bitmap bmpOvrl = (Bitmap)GetPictureItem(overlay_key).Image;
				Bitmap bmpOrig = (Bitmap)GetPictureItem(key).Image;

				for(int j = 0; j < 16; j++)
					for(int i = 0; i < 16; i++)
						bmpNew.SetPixel(i, j, 
							(bmpOvrl.GetPixel(i, j).ToArgb() == 0 ? bmpOrig.GetPixel(i, j) : bmpOvrl.GetPixel(i, j)));

			}
			catch(Exception)
			{
				bmpNew = null;
			}
			return bmpNew;
		}

		public int GetOverlayedPictureIndex(string overlay_key, string key)
		{
			return IndexOf(GetOverlayedPictureItem(overlay_key, key));
		}

		// The cache key holds both keys in order; the package comes from the base key, not the
		// overlay.
		public PictureItem GetOverlayedPictureItem(string overlay_key, string key)
		{
			try
			{
				string ovrl_key = "ovrl_" + overlay_key + "_" + key;
				if(m_dict.Contains(ovrl_key))
					return m_dict[ovrl_key].PictureItem;

				Bitmap bmpNew = MakeOverlayedBitmap(overlay_key, key);
				if(bmpNew == null)
					return null;
				ImageList.Images.Add(bmpNew);
				int index = ImageList.Images.Count - 1;
				PictureItem pi = new PictureItem(ovrl_key, ImageList, index, PictureSize.ps16x16);
				m_dict.Add(new IconItem(pi, GetPackageIdFromIconKey(key)));

				return pi;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
				return null;
			}
		}
		#endregion

		#region 24x16 pictures
		// The original is drawn shifted 8 pixels right, with the first 16 columns of the shifted
		// image on top: columns 0-7 come from the shifted image, 8-15 from the shifted image
		// unless its pixel's ARGB is 0, and 16-23 from original columns 8-15. Column 10, for
		// example, is shifted column 10 or original column 2.
		protected virtual Bitmap Make24x16Bitmap(string shifted_key, string key)
		{
			Bitmap bmpNew;
			try
			{
				bmpNew = new Bitmap(24, 16);
				Bitmap bmpShftd = (Bitmap)GetPictureItem(shifted_key).Image;
				Bitmap bmpOrig = (Bitmap)GetPictureItem(key).Image;

				for(int j = 0; j < 16; j++)
				{
					for(int i = 0; i < 8; i++)
						bmpNew.SetPixel(i,j,bmpShftd.GetPixel(i, j));

					for(int i = 8; i < 16; i++)
					{
						Color col = bmpShftd.GetPixel(i, j);
						bmpNew.SetPixel(i, j,(col.ToArgb() == 0 ? bmpOrig.GetPixel(i - 8, j) : bmpShftd.GetPixel(i, j)));
					}

					for(int i = 16; i < 24; i++)
						bmpNew.SetPixel(i,j,bmpOrig.GetPixel(i - 8, j));
				}
				
			}
			catch(Exception)
			{
				bmpNew = null;
			}
			return bmpNew;
		}

		public int Get24x16PictureIndex(string shifted_key, string key)
		{
			return IndexOf(Get24x16PictureItem(shifted_key, key));
		}

		// Stored in the 24x16 list and dictionary under "hyb_" plus both keys, tagged with the
		// package of key.
		public PictureItem Get24x16PictureItem(string shifted_key, string key)
		{
			try
			{
				string combo_key = "hyb_" + shifted_key + "_" + key;
				if(m_dict24x16.Contains(combo_key))
					return m_dict24x16[combo_key].PictureItem;

				Bitmap bmpNew = Make24x16Bitmap(shifted_key, key);
				if(bmpNew == null)
					return null;
				ImageList24x16.Images.Add(bmpNew);
				int index = ImageList24x16.Images.Count - 1;
				PictureItem pi = new PictureItem(combo_key, ImageList24x16, index, PictureSize.ps24x16);
				m_dict24x16.Add(new IconItem(pi, GetPackageIdFromIconKey(key)));

				return pi;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
				return null;
			}
		}
		#endregion

		#region 32x16 pictures
		// Places the two 16x16 images side by side, key1 in columns 0-15 and key2 in 16-31, with
		// no transparency blending.
		protected virtual Bitmap Make32x16Bitmap(string key1, string key2)
		{
			Bitmap bmpNew;
			try
			{
				bmpNew = new Bitmap(32, 16);
				Bitmap bmpOrg1 = (Bitmap)GetPictureItem(key1).Image;
				Bitmap bmpOrg2 = (Bitmap)GetPictureItem(key2).Image;

				for(int j = 0; j < 16; j++)
				{
					for(int i = 0; i < 16; i++)
						bmpNew.SetPixel(i,j,bmpOrg1.GetPixel(i, j));

					for(int i = 16; i < 32; i++)
						bmpNew.SetPixel(i,j,bmpOrg2.GetPixel(i - 16, j));
				}
				
			}
			catch(Exception)
			{
				bmpNew = null;
			}
			return bmpNew;
		}

		public int Get32x16PictureIndex(string key1, string key2)
		{
			return IndexOf(Get32x16PictureItem(key1, key2));
		}

		// Stored under "cmp_" plus both keys in the 32x16 pair; the package comes from key2 only.
		public PictureItem Get32x16PictureItem(string key1, string key2)
		{
			try
			{
				string combo_key = "cmp_" + key1 + "_" + key2;
				if(m_dict32x16.Contains(combo_key))
					return m_dict32x16[combo_key].PictureItem;

				Bitmap bmpNew = Make32x16Bitmap(key1, key2);
				if(bmpNew == null)
					return null;
				ImageList32x16.Images.Add(bmpNew);
				int index = ImageList32x16.Images.Count - 1;
				PictureItem pi = new PictureItem(combo_key, ImageList32x16, index, PictureSize.ps32x16);
				m_dict32x16.Add(new IconItem(pi, GetPackageIdFromIconKey(key2)));

				return pi;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
				return null;
			}
		}
		#endregion
		#endregion

		#region 32x32 versions
		public bool ContainsImage32x32(string key)
		{
			return m_dict32x32.Contains(key);
		}

		// Same rules as AddImage16x16, applied to the 32x32 list and dictionary.
		public PictureItem AddImage32x32(string key, Image image)
		{
			if(m_dict32x32.Contains(key))
				throw new ArgumentException("Image associtated with this key already exists.", "key");

			if(image == null)
				return null;

			ImageList32x32.Images.Add(image);
			int index = ImageList32x32.Images.Count - 1;
			PictureItem pi = new PictureItem(key, ImageList32x32, index, PictureSize.ps32x32);
			m_dict32x32.Add(new IconItem(pi, CServiceManager.DefaultPackage));

			return pi;
		}

		public int GetPictureIndex32x32(string key)
		{
			return GetPictureItem32x32(key).Index;
		}

		// Falls back to the 32x32 "Blank" on an unknown key or an exception.
		public PictureItem GetPictureItem32x32(string key)
		{
			try
			{
				if(m_dict32x32.Contains(key))
					return m_dict32x32[key].PictureItem;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
			}
			return GetBlankPictureItem32x32();
		}

		public PictureItem GetBlankPictureItem32x32()
		{
			// BLANK is a part of DefaultPackage icon resources, it WILL have a valid value.
			return m_dict32x32["Blank"].PictureItem;
		}

		// Uses its own cache, separate from GetIcon, so the same key can hold one icon of each
		// size.
		public System.Drawing.Icon GetIcon32x32(string key)
		{
			if(m_iconLib32x32.Contains(key))
				return m_iconLib32x32[key];

			Bitmap bmp = GetPictureItem32x32(key).Image as Bitmap;
			if(bmp != null)
			{
				return m_iconLib32x32.AddBitmap(key, bmp);
			}
			return null;
		}
		#endregion

		#region Disabled bitmaps

		// Same rendering as MakeDisabledBitmap, but the source comes from the 32x32 dictionary.
		protected virtual Bitmap MakeDisabledBitmap32x32(string key)
		{
			Bitmap bmp;
			try
			{
				Bitmap colorbmp = (Bitmap)GetPictureItem32x32(key).Image;
				int width = colorbmp.Size.Width;
				int height= colorbmp.Size.Height;

				Bitmap dsbl = new Bitmap(width, height);
				Graphics g = Graphics.FromImage(dsbl);
				try
				{
					ControlPaint.DrawImageDisabled(g, colorbmp, 0, 0, Color.Empty);
				}
				finally
				{
					if(g != null)
						g.Dispose();
				}

				bmp = dsbl;
			}
			catch(Exception)
			{
				bmp = null;
			}
			return bmp;
		}

		public int GetDisabledPictureIndex32x32(string key)
		{
			return IndexOf(GetDisabledPictureItem32x32(key));
		}

		// Cached in the 32x32 dictionary under the "bw_" prefix, the same prefix the 16x16
		// grayscale images use in their own dictionary.
		public PictureItem GetDisabledPictureItem32x32(string key)
		{
			try
			{
				string bw_key = "bw_" + key;
				if(m_dict32x32.Contains(bw_key))
					return m_dict32x32[bw_key].PictureItem;

				Bitmap bmp = MakeDisabledBitmap32x32(key);
				if(bmp == null)
					return null;

				ImageList32x32.Images.Add(bmp);
				int index = ImageList32x32.Images.Count - 1;
				PictureItem pi = new PictureItem(bw_key, ImageList32x32, index, PictureSize.ps32x32);
				m_dict32x32.Add(new IconItem(pi, GetPackageIdFromIconKey(key)));

				return pi;
			}
			catch(Exception e)
			{
				CReports.ReportError(this, e);
				return null;
			}
		}
		#endregion

		/// <summary>
		/// The image index of a derived picture; -1 where it could not be made.
		/// </summary>
		private static int IndexOf(PictureItem pi)
		{
			return pi == null ? -1 : pi.Index;
		}

		// Checks the 16x16 dictionary first, then the 32x32 one; a missing key reads as null, so
		// ?? falls through. A null or unknown key gives the default package, and images derived
		// from it survive unloading.
		protected string GetPackageIdFromIconKey(string key)
		{
			if(key != null)
			{
				IconItem ii = m_dict[key] ?? m_dict32x32[key];
				if(ii != null)
					return ii.PackageId;
			}
			return CServiceManager.DefaultPackage;
		}

		#region state rules
		// This state rule loads the document package icons when the document is loaded
		[StateRuleAttribute("DataAccess_DocumentLoaded", 10)]
		public class DocumentLoadedRule : StateRuleBase
		{
			/// <summary>
			/// Assigned on each Apply from Instance, not in the constructor.
			/// </summary>
			GraphicsServiceProvider gsp;

			public DocumentLoadedRule(string packageId, int priority) : base(packageId, priority)
			{
			}

			/// <summary>
			/// Acts only on DataAccess_DocumentLoaded states. A true value loads icons for every
			/// document package; a false value unloads only when data access reports nothing
			/// loaded. Errors are reported and Continue is returned in every case.
			/// </summary>
			public override RuleResult Apply(ref StateBase newState)
			{
				DataAccess_DocumentLoaded newDocumentLoaded = newState as DataAccess_DocumentLoaded;
				if(newDocumentLoaded != null)
				{
					gsp = GraphicsServiceProvider.Instance;

					try
					{
						if(newDocumentLoaded.Value)
						{
							foreach(string packageId in gsp.m_dataaccess.DocumentPackages)
								gsp.LoadPackageIconResources(packageId);
						}
						else if(!gsp.m_dataaccess.IsLoaded)
						{
							gsp.UnloadIconResources();
						}
					}
					catch(Exception e)
					{
						CReports.ReportError(e);
					}
				}
				return RuleResult.Continue;
			}
		}
		#endregion
	}
}

/*
 * Supplies an event-raising list base over an ArrayList, typed lists of filter lines and filter
 * extensions built on it, an extension type that converts between "*.EXT" and bare "EXT" forms,
 * and a folder browser wrapper. In the derived lists, add, insert and remove call a "before" hook,
 * change m_list, then call an "after" hook, so subscribers can observe both states.
 * FilterExtensions compares items by their uppercase short form, both to reject duplicates and to
 * find items by string. FolderBrowserDialogEx objects are created once per dialog ID and reused
 * through CDI.Instance.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Timers;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Collections.Generic;


namespace ELDENIA.ADK.UI.Dialogs {
	/// <summary>
	/// The base has no add or remove of its own; derived lists choose when each paired event fires.
	/// </summary>
	public class Collection : System.Collections.IEnumerable {
		/// <summary>
		/// Backing store shared with subclasses; Construct always assigns it, so it is non-null
		/// after construction.
		/// </summary>
		protected System.Collections.ArrayList m_list;

		/// <summary>
		/// Adding is raised with index -1 because the position is only known once ArrayList.Add
		/// returns.
		/// </summary>
		public event ELDENIA.ADK.UI.Dialogs.CollectionEventHandler Adding;
		public event ELDENIA.ADK.UI.Dialogs.CollectionEventHandler Inserting;
		public event ELDENIA.ADK.UI.Dialogs.CollectionEventHandler Removing;
		public event ELDENIA.ADK.UI.Dialogs.CollectionEventHandler Clearing;

		public event ELDENIA.ADK.UI.Dialogs.CollectionEventHandler Added;
		public event ELDENIA.ADK.UI.Dialogs.CollectionEventHandler Inserted;
		public event ELDENIA.ADK.UI.Dialogs.CollectionEventHandler Removed;
		public event ELDENIA.ADK.UI.Dialogs.CollectionEventHandler Cleared;

		public Collection() {
			this.Construct(null);
		}

		public Collection(System.Collections.ICollection items) {
			this.Construct(items);
		}

		/// <summary>
		/// A non-null items collection is copied into a new ArrayList; null gives an empty list.
		/// </summary>
		protected void Construct(System.Collections.ICollection items) {
			if (items != null) {
				m_list = new System.Collections.ArrayList(items);
			} else {
				m_list = new System.Collections.ArrayList();
			}
		}

		public System.Collections.IEnumerator GetEnumerator() {
			return m_list.GetEnumerator();
		}

		public int Count {
			get { return m_list.Count; }
		}

		/// <summary>
		/// Both events carry index -1 and a null item, and they fire even when the list is already
		/// empty.
		/// </summary>
		public void Clear() {
			OnClearing();
			m_list.Clear();
			OnCleared();
		}

		/// <summary>
		/// Each hook is virtual so subclasses can intercept it, and it raises its event only when
		/// there are subscribers.
		/// </summary>
		protected virtual void OnAdding(object item) {
			if (this.Adding != null) {
				Adding(this, new CollectionEventArgs(-1, item));
			}
		}

		protected virtual void OnInserting(int index, object item) {
			if (this.Inserting != null) {
				Inserting(this, new CollectionEventArgs(index, item));
			}
		}

		protected virtual void OnRemoving(int index, object item) {
			if (this.Removing != null) {
				Removing(this, new CollectionEventArgs(index, item));
			}
		}

		protected virtual void OnClearing() {
			if (this.Clearing != null) {
				Clearing(this, new CollectionEventArgs(-1, null));
			}
		}

		protected virtual void OnAdded(int index, object item) {
			if (this.Added != null) {
				Added(this, new CollectionEventArgs(index, item));
			}
		}

		protected virtual void OnInserted(int index, object item) {
			if (this.Inserted != null) {
				Inserted(this, new CollectionEventArgs(index, item));
			}
		}

		protected virtual void OnRemoved(int index, object item) {
			if (this.Removed != null) {
				Removed(this, new CollectionEventArgs(index, item));
			}
		}

		protected virtual void OnCleared() {
			if (this.Cleared != null) {
				Cleared(this, new CollectionEventArgs(-1, null));
			}
		}
	}


	public class FilterLines : Collection {
		public FilterLines() {
		}

		public FilterLines(System.Collections.ICollection items)
			: base(items) {
		}

		public FilterLine this[int index] {
			// The `as` cast yields null for an element of another type; an out-of-range index
			// throws from ArrayList.
			get { return m_list[index] as FilterLine; }
		}

		/// <summary>
		/// Events carry the requested index; an index outside 0..Count makes ArrayList.Insert throw
		/// after Inserting has already fired.
		/// </summary>
		public void Insert(int index, FilterLine line) {
			this.OnInserting(index, line);
			m_list.Insert(index, line);
			this.OnInserted(index, line);
		}

		/// <summary>
		/// A null line is ignored and returns -1 with no events; otherwise the new index is
		/// returned, e.g. 3 when Count was 3.
		/// </summary>
		public int Add(FilterLine line) {
			int result = -1;

			if (line != null) {
				OnAdding(line);
				result = m_list.Add(line);
				OnAdded(result, line);
			}

			return result;
		}

		public void AddRange(FilterLine[] lines) {
			// Each element goes through Add, so nulls are skipped and every item raises its own
			// events.
			foreach (FilterLine fl in lines) {
				Add(fl);
			}
		}

		public void Remove(FilterLine line) {
			// The index is taken before removal so Removed reports the old position; for an absent
			// line it is -1, both events still fire and the list is unchanged.
			int index = m_list.IndexOf(line);
			this.OnRemoving(index, line);
			m_list.Remove(line);
			this.OnRemoved(index, line);
		}

		public int IndexOf(FilterLine line) {
			return m_list.IndexOf(line);
		}

		public bool Contains(FilterLine line) {
			return m_list.Contains(line);
		}

		public FilterLine[] ToArray() {
			return (FilterLine[])m_list.ToArray(typeof(FilterLine));
		}

		public void Sort() {
			// Uses the default comparer, which relies on the elements implementing IComparable.
			m_list.Sort();
		}
	}


	public class FilterExtensions : Collection {
		public FilterExtensions() {
		}

		public FilterExtensions(System.Collections.ICollection items)
			: base(items) {
		}

		public FilterExtension this[int index] {
			get { return m_list[index] as FilterExtension; }
		}

		/// <summary>
		/// Null, or an extension whose short form is already present, returns -1 with no events;
		/// with "TXT" stored, adding ".txt" is rejected.
		/// </summary>
		public int Add(FilterExtension ext) {
			int result = -1;

			if (ext != null) {
				if (!Contains(ext.Extension)) {
					OnAdding(ext);
					result = m_list.Add(ext);
					OnAdded(result, ext);
				}
			}

			return result;
		}

		public int Add(System.String ext) {
			// The string is wrapped in Short format, so it is stored as an uppercase bare
			// extension.
			return Add(new FilterExtension(ext));
		}

		public void AddRange(FilterExtension[] exts) {
			foreach (FilterExtension fe in exts) {
				Add(fe);
			}
		}

		public void Remove(FilterExtension ext) {
			int index = m_list.IndexOf(ext);
			// Unlike FilterLines.Remove, an absent item returns silently without raising events.
			if (index < 0)
				return;
			this.OnRemoving(index, ext);
			m_list.Remove(ext);
			this.OnRemoved(index, ext);
		}

		public void Remove(System.String ext) {
			// If no item matches, GetByExtension gives null, IndexOf(null) is -1, and the overload
			// returns.
			Remove(GetByExtension(ext));
		}

		public int IndexOf(FilterExtension ext) {
			return m_list.IndexOf(ext);
		}

		public bool Contains(FilterExtension ext) {
			return m_list.Contains(ext);
		}

		public bool Contains(System.String ext) {
			return GetByExtension(ext) != null;
		}

		public FilterExtension[] ToArray() {
			return (FilterExtension[])m_list.ToArray(typeof(FilterExtension));
		}

		public void Sort() {
			// Orders by FilterExtension.CompareTo, that is, by short form.
			m_list.Sort();
		}

		protected FilterExtension GetByExtension(System.String ext) {
			// Linear scan returning the first match; both sides are uppercased short forms, so
			// "*.jpg", ".JPG" and "jpg" all match.
			foreach (FilterExtension item in m_list) {
				if (item.GetShortExtension() == FilterExtension.GetShortExtension(ext)) {
					return item;
				}
			}
			return null;
		}
	}


	public class FilterExtension : IComparable {
		/// <summary>
		/// GetShortExtension leaves "*" unchanged, while GetFullExtension turns it into "*.*".
		/// </summary>
		public const string AllFiles = "*";

		protected string m_extension;
		protected FilterExtensionFormat m_format;

		public FilterExtension(System.String extension) {
			Constructor(extension, FilterExtensionFormat.Short);
		}

		public FilterExtension(System.String extension, FilterExtensionFormat format) {
			Constructor(extension, format);
		}

		protected void Constructor(System.String extension, FilterExtensionFormat format) {
			m_extension = extension;
			// Going through the property, not the field, runs OnFormatChanged, so the stored value
			// is normalized; new FilterExtension("*.txt") stores "TXT".
			this.Format = format;
		}

		public System.String Extension {
			get { return m_extension; }
		}

		public FilterExtensionFormat Format {
			get { return m_format; }
			set {
				m_format = value;
				OnFormatChanged();
			}
		}

		public System.String GetExtensionByFormat(FilterExtensionFormat format) {
			return GetExtensionByFormat(m_extension, format);
		}

		public System.String GetFullExtension() {
			if (this.Format == FilterExtensionFormat.Full) {
				return this.Extension;
			}

			return GetExtensionByFormat(m_extension, FilterExtensionFormat.Full);
		}

		public System.String GetShortExtension() {
			if (this.Format == FilterExtensionFormat.Short) {
				return this.Extension;
			}

			return GetExtensionByFormat(m_extension, FilterExtensionFormat.Short);
		}

		protected virtual void OnFormatChanged() {
			// Rewrites the stored extension into the new format; a format value outside Full and
			// Short leaves it null.
			m_extension = GetExtensionByFormat(m_extension, m_format);
		}

		protected System.String GetExtensionByFormat(System.String extension, FilterExtensionFormat format) {
			switch (format) {
				case FilterExtensionFormat.Full:
					return GetFullExtension(extension);
				case FilterExtensionFormat.Short:
					return GetShortExtension(extension);
				default:
					return null;
			}
		}

		/// <summary>
		/// "txt", ".txt" and "*.txt" all become "*.TXT"; null or empty input is returned as is.
		/// </summary>
		static public System.String GetFullExtension(System.String ext) {
			if (ext != null && ext.Length > 0) {
				ext = ext.ToUpper();
				if (!ext.StartsWith("*.")) {
					if (!ext.StartsWith(".")) {
						ext = "*." + ext.ToUpper();
					} else {
						ext = "*" + ext.ToUpper();
					}
				}
			}

			return ext;
		}

		/// <summary>
		/// "*.txt" and ".txt" become "TXT"; only one prefix is stripped, and other input is just
		/// uppercased.
		/// </summary>
		static public System.String GetShortExtension(System.String ext) {
			if (ext != null && ext.Length > 0) {
				ext = ext.ToUpper();
				if (ext.StartsWith("*.")) {
					ext = ext.ToUpper().Remove(0, 2);
				} else if (ext.StartsWith(".")) {
					ext = ext.ToUpper().Remove(0, 1);
				}
			}

			return ext;
		}

		/// <summary>
		/// Any object that is not a FilterExtension, null included, compares as equal.
		/// </summary>
		public int CompareTo(object obj) {
			if (obj is FilterExtension) {
				return String.Compare(this.GetShortExtension(), ((FilterExtension)obj).GetShortExtension());
			}
			return 0;
		}
	}


	public class FolderBrowserDialogEx : CommonDialogEx {
		protected FolderBrowserDialog m_dialog;
		/// <summary>
		/// The constructor is protected, so callers obtain instances through GetInstance.
		/// </summary>
		protected FolderBrowserDialogEx(System.String dialogID)
			: base(dialogID) {
			m_dialog = new FolderBrowserDialog();
		}

		public System.String Description {
			get { return m_dialog.Description; }
			set { m_dialog.Description = value; }
		}

		public System.Environment.SpecialFolder RootFolder {
			get { return m_dialog.RootFolder; }
			set { m_dialog.RootFolder = value; }
		}

		public System.String SelectedPath {
			get { return m_dialog.SelectedPath; }
			set { m_dialog.SelectedPath = value; }
		}

		public bool ShowNewFolderButton {
			get { return m_dialog.ShowNewFolderButton; }
			set { m_dialog.ShowNewFolderButton = value; }
		}

		/// <summary>
		/// Reports the chosen folder as the dialog's result.
		/// </summary>
		public override System.String Result {
			get { return this.SelectedPath; }
		}

		public override System.Windows.Forms.DialogResult ShowDialog() {
			return m_dialog.ShowDialog();
		}

		protected override void OnInitialDialogDirectoryChanged() {
			// The base handler runs first, then the browser's selection follows the new initial
			// directory.
			base.OnInitialDialogDirectoryChanged();
			this.SelectedPath = this.InitialDialogDirectory;
		}

		/// <summary>
		/// The first call for an ID creates and registers the dialog; later calls return the same
		/// object, or null if that ID holds a different dialog type.
		/// </summary>
		public static FolderBrowserDialogEx GetInstance(System.String dialogID) {
			CDI cdi = CDI.Instance;
			if (!cdi.Contains(dialogID)) {
				cdi.Add(dialogID, new FolderBrowserDialogEx(dialogID));
			}

			return cdi[dialogID] as FolderBrowserDialogEx;
		}

		/// <summary>
		/// Valid when no illegal characters are found; message is filled by the character check.
		/// </summary>
		static public bool ValidateFilePath(System.String filePath, out System.String message) {
			return !CommonDialogEx.CheckForUseOfIllegalCharacters(filePath, out message);
		}

		/// <summary>
		/// On an invalid path the message is shown in an exclamation box before false is returned.
		/// </summary>
		static public bool ValidateFilePath(System.String filePath) {
			System.String message = null;
			bool result = ValidateFilePath(filePath, out message);
			if (!result) {
				CReports.ReportInfo(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return result;
		}
	}
}

using System;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// The format (version) a document is stored in, e.g. "2.0". Formats compare by their version numbers;
	/// an invalid format equals only another invalid one and is neither older nor newer than any.
	/// </summary>
	public class DocumentFormat
	{
		private readonly string m_Format;
		private readonly Version m_Version;

		public DocumentFormat(string format)
		{
			m_Format = format;
			// Version.TryParse needs at least major and minor, so "2" is read as "2.0". Null or
			// unparsable text leaves m_Version null, which marks the format invalid.
			Version.TryParse(format != null && format.IndexOf('.') < 0 ? format + ".0" : format, out m_Version);
		}

		/// <summary>
		/// This builds a new instance on every call. Compare it with ==, which treats all invalid
		/// formats as equal, not by reference.
		/// </summary>
		public static DocumentFormat InvalidDocumentFormat
		{
			get { return new DocumentFormat(null); }
		}

		public bool IsValidFormat
		{
			get { return m_Version != null; }
		}

		private static int? Compare(DocumentFormat a, DocumentFormat b)
		{
			// Null means the two cannot be compared. The lifted < and > then both give false.
			if ((object)a == null || (object)b == null || !a.IsValidFormat || !b.IsValidFormat)
				return null;
			return a.m_Version.CompareTo(b.m_Version);
		}

		public static bool operator <(DocumentFormat a, DocumentFormat b)
		{
			return Compare(a, b) < 0;
		}

		public static bool operator >(DocumentFormat a, DocumentFormat b)
		{
			return Compare(a, b) > 0;
		}

		public static bool operator ==(DocumentFormat a, DocumentFormat b)
		{
			return (object)a == null ? (object)b == null : a.Equals(b);
		}

		public static bool operator !=(DocumentFormat a, DocumentFormat b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			DocumentFormat other = obj as DocumentFormat;
			// System.Version ranks a missing part below zero, so "2.0" and "2.0.0" are not equal.
			return (object)other != null && (Compare(this, other) == 0 || (!IsValidFormat && !other.IsValidFormat));
		}

		public override int GetHashCode()
		{
			// Every invalid format hashes to 0, which keeps hashing consistent with Equals.
			return IsValidFormat ? m_Version.GetHashCode() : 0;
		}

		public override string ToString()
		{
			// This returns the original text, not the normalized one, so "2" prints as "2".
			return IsValidFormat ? m_Format : "?";
		}
	}
}

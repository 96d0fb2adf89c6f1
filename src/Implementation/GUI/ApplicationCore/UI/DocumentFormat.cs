using System;

namespace ELDENIA.ADK.UI
{
	public class DocumentFormat
	{
		public DocumentFormat(string format) { }
		public static DocumentFormat InvalidDocumentFormat { get { throw new NotImplementedException("area H"); } }
		public bool IsValidFormat { get { throw new NotImplementedException("area H"); } }
		public static bool operator <(DocumentFormat a, DocumentFormat b) { throw new NotImplementedException("area H"); }
		public static bool operator >(DocumentFormat a, DocumentFormat b) { throw new NotImplementedException("area H"); }
		public static bool operator ==(DocumentFormat a, DocumentFormat b) { throw new NotImplementedException("area H"); }
		public static bool operator !=(DocumentFormat a, DocumentFormat b) { throw new NotImplementedException("area H"); }
		public override bool Equals(object obj) { throw new NotImplementedException("area H"); }
		public override int GetHashCode() { throw new NotImplementedException("area H"); }
		public override string ToString() { throw new NotImplementedException("area H"); }
	}
}

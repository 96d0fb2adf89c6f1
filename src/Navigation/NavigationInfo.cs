using System;
using System.Collections.Generic;

namespace ELDENIA.ADK.UI.Navigation
{
	/// <summary>
	/// A named value of a path segment.
	/// </summary>
	public class NavigationAttribute
	{
		public string Value { get; set; }
	}

	/// <summary>
	/// The attributes of a path segment by type.
	/// </summary>
	public class NavigationAttributeCollection
	{
		private readonly Dictionary<NavigationAttributeType, NavigationAttribute> m_attributes = new Dictionary<NavigationAttributeType, NavigationAttribute>();

		/// <summary>
		/// The attribute of the type; null if the segment has none.
		/// </summary>
		public NavigationAttribute this[NavigationAttributeType type]
		{
			get
			{
				NavigationAttribute attribute;
				return m_attributes.TryGetValue(type, out attribute) ? attribute : null;
			}
		}

		internal void Add(NavigationAttributeType type, string value)
		{
			m_attributes[type] = new NavigationAttribute { Value = value };
		}
	}

	/// <summary>
	/// Where to navigate: an absolute path "/Service[:Control][?ObjectID=id]/..." whose segments name the
	/// navigation services in turn, or else an object ID (a relative path of one segment, no service named).
	/// </summary>
	public class NavigationInfo
	{
		private readonly List<NavigationPathSegment> m_segments = new List<NavigationPathSegment>();
		private int m_current;

		public NavigationInfo(string objectId, NavigationFailureRule failureRule)
		{
			NavigationFailureRule = failureRule;
			// A path not starting with '/' is taken whole as the object ID, even if it holds '/',
			// '?' or ':'.
			IsRelativeNavigationPath = !objectId.StartsWith("/");
			if (IsRelativeNavigationPath)
			{
				// An empty text names no service, so the ID is added directly rather than parsed.
				m_segments.Add(new NavigationPathSegment(m_segments, ""));
				NavigationPath.NavigationAttributes.Add(NavigationAttributeType.ObjectID, objectId);
			}
			else
				foreach (string segment in objectId.Substring(1).Split('/'))
					m_segments.Add(new NavigationPathSegment(m_segments, segment));
		}

		/// <summary>
		/// The current segment.
		/// </summary>
		public NavigationPathSegment NavigationPath
		{
			get { return m_segments[m_current]; }
		}

		public bool IsRelativeNavigationPath { get; private set; }
		public NavigationFailureRule NavigationFailureRule { get; set; }

		/// <summary>
		/// The position of the current segment, to come back to.
		/// </summary>
		public string NavigationPathBookmark
		{
			get { return m_current.ToString(); }
			// Expects a value the getter returned. A non-number throws FormatException.
			set { m_current = int.Parse(value); }
		}

		public void MoveToFirstSegment()
		{
			m_current = 0;
		}

		/// <summary>
		/// Makes the next segment current; false at the last one.
		/// </summary>
		public bool MoveToNextSegment()
		{
			// m_current stays on the last segment, so NavigationPath stays readable.
			if (m_current + 1 >= m_segments.Count)
				return false;
			m_current++;
			return true;
		}
	}

	/// <summary>
	/// One segment of a navigation path: "Service[:Control][?Attribute=value&amp;...]".
	/// </summary>
	public class NavigationPathSegment
	{
		private readonly List<NavigationPathSegment> m_path;

		internal NavigationPathSegment(List<NavigationPathSegment> path, string text)
		{
			// The segment shares the owner's list, so Next/PreviousSegment also see segments added
			// after this one.
			m_path = path;
			NavigationAttributes = new NavigationAttributeCollection();
			// Only the first '?' splits, so attribute values may contain '?'. Example:
			// "Editor:Main?ObjectID=42" gives service "Editor", control "Main" and ObjectID "42".
			string[] parts = text.Split(new char[] { '?' }, 2);
			if (parts.Length > 1)
				foreach (string pair in parts[1].Split('&'))
				{
					string[] nameValue = pair.Split(new char[] { '=' }, 2);
					// Each pair needs an '=' and a NavigationAttributeType name, or this throws. A
					// repeated name keeps the last value.
					NavigationAttributes.Add((NavigationAttributeType)Enum.Parse(typeof(NavigationAttributeType), nameValue[0]), nameValue[1]);
				}
			string[] ids = parts[0].Split(new char[] { ':' }, 2);
			// An empty service part becomes null, the same as in relative paths.
			NavigationServiceID = ids[0].Length > 0 ? ids[0] : null;
			ControlID = ids.Length > 1 ? ids[1] : null;
		}

		public string NavigationServiceID { get; private set; }
		public string ControlID { get; private set; }

		public string DataObjectID
		{
			get
			{
				NavigationAttribute objectId = NavigationAttributes[NavigationAttributeType.ObjectID];
				return objectId == null ? null : objectId.Value;
			}
		}

		public NavigationPathSegment NextSegment
		{
			get { return SegmentAt(m_path.IndexOf(this) + 1); }
		}

		public NavigationPathSegment PreviousSegment
		{
			get { return SegmentAt(m_path.IndexOf(this) - 1); }
		}

		public NavigationAttributeCollection NavigationAttributes { get; private set; }

		/// <summary>
		/// Returns null past either end of the path.
		/// </summary>
		private NavigationPathSegment SegmentAt(int index)
		{
			return index >= 0 && index < m_path.Count ? m_path[index] : null;
		}
	}
}

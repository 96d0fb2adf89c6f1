using System;
using System.Collections;
using System.Collections.Generic;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.ADK.UI.Services
{
	/// <summary>
	/// An open tool window and the package it belongs to.
	/// </summary>
	public class ToolWindowItem
	{
		internal ToolWindowItem(ToolWindow tool, string package)
		{
			Tool = tool;
			Package = package;
		}

		public ToolWindow Tool { get; private set; }
		public string Package { get; private set; }
	}

	/// <summary>
	/// The open tool windows by ID and type; Added and Removed are raised synchronously.
	/// </summary>
	public class ToolWindowsDictionary : IEnumerable
	{
		private readonly List<ToolWindowItem> m_items = new List<ToolWindowItem>();

		public ToolWindowsDictionary() { }
		public event Change Added;
		public event Change Removed;
		public event Clear Cleared;

		public ToolWindow this[string id]
		{
			get { return ToolOf(GetItem(id, false)); }
		}

		public ToolWindow this[Type toolType]
		{
			// Only an exact type matches, so a subclass of toolType is not found. The first match
			// in add order wins.
			get { return ToolOf(m_items.Find(i => i.Tool.GetType() == toolType)); }
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public bool Contains(string id)
		{
			return GetItem(id, false) != null;
		}

		public bool Contains(ToolWindow tool)
		{
			return m_items.Exists(i => i.Tool == tool);
		}

		public ToolWindowItem GetItem(string id, bool throwIfMissing)
		{
			// IDs are compared with ordinal, case-sensitive equality, and the first tool added
			// with that ID wins.
			ToolWindowItem item = m_items.Find(i => i.Tool.ID == id);
			if (item == null && throwIfMissing)
				throw new ArgumentException("Tool window '" + id + "' is not open.", "id");
			return item;
		}

		public void Add(ToolWindow tool, string packageId)
		{
			// Duplicates are not rejected, and Added fires on every call.
			m_items.Add(new ToolWindowItem(tool, packageId));
			if (Added != null)
				Added(tool);
		}

		public void Remove(ToolWindow tool)
		{
			// Removed fires even when the tool was not in the list.
			m_items.RemoveAll(i => i.Tool == tool);
			if (Removed != null)
				Removed(tool);
		}

		public void CopyTo(ToolWindowItem[] array, int index)
		{
			m_items.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			// This is the live list enumerator, so adding or removing during enumeration throws.
			// Callers take a CopyTo snapshot before closing or reinitializing tools for that
			// reason.
			return m_items.GetEnumerator();
		}

		private static ToolWindow ToolOf(ToolWindowItem item)
		{
			return item == null ? null : item.Tool;
		}
	}
}

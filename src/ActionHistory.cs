/*
 * Keeps an undo/redo history of actions. Each action is a pair of delegates wrapped in an item,
 * and the history keeps a cursor into its list that marks how far it has done them. The history
 * moves forward or back one item at a time, or one whole group at a time when items were recorded
 * between InitBatch and EndBatch. A nested helper keeps those groups on two stacks, one for done
 * groups and one for undone groups. Each item carries a typed property bag that its do delegate
 * fills and its undo delegate reads. A history is itself an item, so it can sit inside another
 * history as a single step; a separate linked-list type joins and splits '~'-separated path
 * segments.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// Property bag handed to an item's do and undo delegates. Values are stored as objects under
	/// string keys, and the keyless overloads use the type's full name as the key, so they hold one
	/// value per type.
	/// </summary>
	public class ActionState
	{
		Dictionary<string,object> m_list;

		public ActionState()
		{
			m_list = new Dictionary<string,object>();
		}

		/// <summary>
		/// Adds the value or overwrites an existing one; a later set of the same name replaces the
		/// earlier value whatever its type.
		/// </summary>
		public void SetProperty<T>(string name, T value)
		{
			if(m_list.ContainsKey(name))
				m_list[name] = value;
			else
				m_list.Add(name, value);
		}

		/// <summary>
		/// Keys by the static type argument, so a value set with SetProperty&lt;int&gt;(5) is read
		/// back with GetProperty&lt;int&gt;() under "System.Int32".
		/// </summary>
		public void SetProperty<T>(T value)
		{
			SetProperty(typeof(T).FullName, value);
		}

		/// <summary>
		/// Goes through the generic overload with T = object, so the key is "System.Object"
		/// whatever the value's runtime type.
		/// </summary>
		public void SetProperty(object value)
		{
			SetProperty<object>(value);
		}

		public void SetProperty(string value)
		{
			SetProperty<string>(value);
		}

		public void SetProperty(int value)
		{
			SetProperty<int>(value);
		}

		public void SetProperty(double value)
		{
			SetProperty<double>(value);
		}

		public void SetProperty(string name, object value)
		{
			SetProperty<object>(name, value);
		}

		public void SetProperty(string name, string value)
		{
			SetProperty<string>(name, value);
		}

		public void SetProperty(string name, int value)
		{
			SetProperty<int>(name, value);
		}

		public void SetProperty(string name, double value)
		{
			SetProperty<double>(name, value);
		}

		/// <summary>
		/// Returns default(T) both when the name is missing and when the stored value is not a T; a
		/// stored null also gives default because the is-test fails on null.
		/// </summary>
		public T GetProperty<T>(string name) 
		{
			if(m_list.ContainsKey(name))
			{
				object value = m_list[name];
				if(value is T)
					return (T)value;
			}
			return default(T);
		}

		public T GetProperty<T>()
		{
			return GetProperty<T>(typeof(T).FullName);
		}

		public object GetProperty(string name)
		{
			return GetProperty<object>(name);
		}

		public void Clear()
		{
			m_list.Clear();
		}
	}

    /// <summary>
    /// An ordered list of items plus a cursor: items 0..m_LastDoneIndex are done, and the rest are
    /// undone and can be redone.
    /// </summary>
    public class ActionHistory : IEnumerable<IActionHistoryItem>, IActionHistoryItem
    {
		public event Action<ActionHistory, ActionHistoryUpdateType> Updated;

        public ActionHistory()
		{
			m_name = "Unknown action group";
			m_LastDoneIndex = -1;
			m_list = new List<IActionHistoryItem>();
			m_batch = new ActionBatch();
		}

		public void Clear()
		{
			m_list.Clear();
			m_LastDoneIndex = -1;
			m_batch.clear();
			OnUpdated(ActionHistoryUpdateType.Remove);
		}

		public int Count
		{
			get { return m_list.Count; }
		}

		public int LastDoneIndex
		{
			get { return m_LastDoneIndex; }
		}

		public bool DoAction(string name, Func<ActionState, bool> doAction, Func<ActionState, bool> undoAction)
		{
			return DoAction(new ActionHistoryItem(name, doAction, undoAction));
		}

		public bool DoAction(Func<ActionState, bool> doAction, Func<ActionState, bool> undoAction)
		{
			return DoAction("Unknown action", doAction, undoAction);
		}

		/// <summary>
		/// Outside a running item, this call first discards every undone item, then appends the new
		/// one and runs DoAll; it returns true only if the history ends fully done. When called
		/// from inside an item's delegate (m_inAction), the new item is appended and recorded but
		/// not run, and false is returned; an enclosing DoAll loop can then reach it.
		/// </summary>
		public bool DoAction(IActionHistoryItem item)
		{
			if(!m_inAction)
			{
				if(!AllDone)
					RemoveAllUndone();
				m_list.Add(item);
                // With batching on, the item joins the current group; otherwise it becomes a group
                // of one, so each undo or redo step knows how many items to move.
                if (m_batch.BatchOption)
                {
                    m_batch.AddBatchRecord(item);
                }
                else
                {
                    m_batch.AddSingleRecord(item);
                }
				OnUpdated(ActionHistoryUpdateType.Add);
				return DoAll();
			}
			else
			{
				m_list.Add(item);
                if (m_batch.BatchOption)
                {
                    m_batch.AddBatchRecord(item);
                }
                else
                {
                    m_batch.AddSingleRecord(item);
                }
				OnUpdated(ActionHistoryUpdateType.Add);
				return false;
			}
		}

		public string Name
		{
			get { return m_name; }
			set
			{
				m_name = value;
				OnUpdated(ActionHistoryUpdateType.Unspecified);
			}
		}

		#region DoAction

		public bool CanDo
		{
			get
			{
				int index = m_LastDoneIndex;
				// True when an item after the cursor exists and reports that it can be done.
				return ((index < (m_list.Count - 1)) && m_list[index+1].CanDo);
			}
		}

		/// <summary>
		/// Redoes one group. The size of the top undone group decides how many SingleDo calls run,
		/// or one call if there is no such group. Example: a 3-item group undone earlier is redone
		/// with three SingleDo calls, and RestoreBatch then moves it back to the done stack. If any
		/// SingleDo fails, the method returns false at once and the group is not moved.
		/// </summary>
		public bool Do()
		{
            int nextCount = m_batch.NextBatchCount;
            if (nextCount == 0)
                nextCount = 1;
            for (int i=0; i < nextCount; ++i )
            {
                if (!SingleDo())
                    return false;
            }
            m_batch.RestoreBatch();
			return true;
		}

		public bool AllDone
		{
			get
			{
				return m_LastDoneIndex == m_list.Count - 1;
			}
		}

		/// <summary>
		/// Repeats Do until a step fails, either past the end of the list or at an item whose do
		/// fails; the result tells whether the cursor reached the last item.
		/// </summary>
		public bool DoAll()
		{
			while(Do())
			{
			}
			return AllDone;
		}

		#endregion

		#region Undo
		public bool CanUndo
		{
			get
			{
				int index = m_LastDoneIndex;
				// True when an item is done and that item reports that it can be undone.
				return ((index >= 0) && m_list[index].CanUndo);
			}
		}

        /// <summary>
        /// Undoes the most recent group with as many SingleUndo calls as that group holds (one when
        /// the stack is empty). RemoveBatch then moves the group to the undone stack, so Do can
        /// replay the same count.
        /// </summary>
        public bool Undo()
        {
            int curCount = m_batch.CurBatchCount;
            if (curCount == 0)
                curCount = 1;
            for (int i = 0; i < curCount; ++i )
            {
                if (!SingleUndo())
                    return false;
            }
            m_batch.RemoveBatch();
			return true;
		}

		/// <summary>
		/// Steps the cursor back only if the item's Undo returns true. m_inAction is reset in
		/// finally, even if Undo throws.
		/// </summary>
		private bool SingleUndo()
		{
			int index = m_LastDoneIndex;
			if(index >= 0)
			{
				IActionHistoryItem item = m_list[index];
				if(item.CanUndo)
				{
					bool v = false;
					m_inAction = true;
					try
					{
						v = item.Undo();
					}
					finally
					{
						m_inAction = false;
					}
					if(v)
					{
						m_LastDoneIndex--;
						OnUpdated(ActionHistoryUpdateType.Undo);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// An item that reports it cannot be done, such as one made with
		/// ActionHistoryItem.CreateDone, counts as already done: the cursor moves past it without
		/// calling Do. If Do returns false, the cursor stays where it is.
		/// </summary>
		private bool SingleDo()
		{
			int index = m_LastDoneIndex;
			if(index < (m_list.Count - 1))
			{
				IActionHistoryItem item = m_list[index+1];
				if(item.CanDo)
				{
					bool v = false;
					m_inAction = true;
					try
					{
						v = item.Do();
					}
					finally
					{
						m_inAction = false;
					}
					if(v)
					{
						m_LastDoneIndex++;
						OnUpdated(ActionHistoryUpdateType.Do);
						return true;
					}
				}
				else
				{
					m_LastDoneIndex++;
					OnUpdated(ActionHistoryUpdateType.Do);
					return true;
				}
			}
			return false;
		}

		public bool AllUndone
		{
			get
			{
				return m_LastDoneIndex == -1;
			}
		}

		/// <summary>
		/// Repeats Undo until a step fails; returns true only if the cursor is back at -1.
		/// </summary>
		public bool UndoAll()
		{
			while(Undo())
			{
			}
			return AllUndone;
		}


		/// <summary>
		/// index stays fixed, so each pass removes the element at index+1 until the list ends at
		/// the cursor. The undone-group stack is emptied too, so Do cannot later replay group sizes
		/// for removed items.
		/// </summary>
		public void RemoveAllUndone()
		{
			int index = m_LastDoneIndex;
			while(index < m_list.Count - 1)
			{
				m_list.RemoveAt(index+1);
			}
            m_batch.RemoveAllUndone();
 			OnUpdated(ActionHistoryUpdateType.Remove);
        }
		#endregion



		/// <summary>
		/// Raises Updated with the kind of change; derived classes may override it.
		/// </summary>
		protected virtual void OnUpdated(ActionHistoryUpdateType updateType)
		{
			if(Updated != null)
				Updated(this, updateType);
		}

		/// <summary>
		/// m_batchUndoList holds done groups with the most recent on top; m_batchDoList holds
		/// undone groups in the order Do replays them.
		/// </summary>
		private class ActionBatch
		{
            private Stack<List<IActionHistoryItem>> m_batchUndoList;
            private Stack<List<IActionHistoryItem>> m_batchDoList;
			private int m_count;
			/// <summary>
			/// Set through EnableBatch and DisableBatch; it picks AddBatchRecord over
			/// AddSingleRecord.
			/// </summary>
			private bool m_bNeedBatch;
			/// <summary>
			/// Raised together with m_end by InitBatch, and lowered together once AddBatch opens a
			/// group or EndBatch runs.
			/// </summary>
			private bool m_start;
			private bool m_end;
			public ActionBatch()
			{
				m_count = 0;
                m_batchUndoList = new Stack<List<IActionHistoryItem>>();
                m_batchDoList = new Stack<List<IActionHistoryItem>>();
				m_bNeedBatch = false;
				m_start = false;
				m_end = false;
			}

			public ActionBatch(bool start, bool end, int count)
			{
				m_start = start;
				m_end = end;
				m_count = count;
				m_bNeedBatch = false;
			}

			/// <summary>
			/// The inner loop body runs once per list and drops its final item; then both stacks
			/// are emptied and the flags reset.
			/// </summary>
			public void clear()
			{
                List<IActionHistoryItem>[] undoList = m_batchUndoList.ToArray();
                foreach (List<IActionHistoryItem> list in undoList)
                {
                    for (int i = list.Count - 2; i < list.Count - 1; ++i)
                    {
                        list.RemoveAt(i + 1);
                    }
                }

                List<IActionHistoryItem>[] doList = m_batchDoList.ToArray();
                foreach (List<IActionHistoryItem> list in doList)
                {
                    for (int i = list.Count - 2; i < list.Count - 1; ++i)
                    {
                        list.RemoveAt(i + 1);
                    }
                }
                m_batchUndoList.Clear();
                m_batchDoList.Clear();
				m_bNeedBatch = false;
				m_start = false;
				m_end = false;
			}

            /// <summary>
            /// Called when the history discards its undone items: each undone group is trimmed the
            /// same way, then that stack is emptied.
            /// </summary>
            public void RemoveAllUndone()
            {
                List<IActionHistoryItem>[] doList = m_batchDoList.ToArray();
                foreach (List<IActionHistoryItem> list in doList)
                {
                    for (int i = list.Count - 2; i < list.Count - 1; ++i)
                    {
                        list.RemoveAt(i + 1);
                    }
                }
                m_batchDoList.Clear();
            }

			public int BatchCount
			{
				get
				{
                    // Caches the number of done groups in m_count.
                    m_count = m_batchUndoList.Count;
					return m_count;
				}
			}

            /// <summary>
            /// Size of the group Undo rewinds next; 0 when there is none, which Undo treats as 1.
            /// </summary>
            public int CurBatchCount
            {
                get
                {
                    if (m_batchUndoList.Count > 0)
                    {
                        List<IActionHistoryItem> batch = m_batchUndoList.Peek();
                        return batch.Count;
                    }
                    return 0;
                }
            }

            public int NextBatchCount
            {
                get
                {
                    if (m_batchDoList.Count > 0)
                    {
                        List<IActionHistoryItem> batch = m_batchDoList.Peek();
                        return batch.Count;
                    }
                    return 0;
                }
            }

			public bool BatchOption
			{
				get
				{
					return m_bNeedBatch;
				}
				set
				{
					m_bNeedBatch = value;
				}
			}

			/// <summary>
			/// Opens a new empty group only right after InitBatch, then lowers both flags so later
			/// records join this group instead of opening another.
			/// </summary>
			public bool AddBatch()
			{
				if (m_end && m_start)
				{
                    List<IActionHistoryItem> list = new List<IActionHistoryItem>();
                    m_batchUndoList.Push(list);
					m_start = false;
					m_end = false;
					return true;
				}
				return false;
			}

			/// <summary>
			/// The first record after InitBatch goes into a freshly opened group, and later ones go
			/// into the top group. With no group on the stack, the item gets a group of its own;
			/// with batching enabled but no InitBatch, records join whatever group is on top.
			/// </summary>
			public void AddBatchRecord(IActionHistoryItem item)
			{
				AddBatch();
                if (!m_end && m_batchUndoList.Count == 0)
                    AddSingleRecord(item);
                else if (!m_end)
                {
                    List<IActionHistoryItem> list = m_batchUndoList.Peek();
                    list.Add(item);
                }
			}

            public void AddSingleRecord(IActionHistoryItem item)
            {
                List<IActionHistoryItem> list = new List<IActionHistoryItem>();
                list.Add(item);
                m_batchUndoList.Push(list);
            }

			/// <summary>
			/// Moves the top done group onto the undone stack.
			/// </summary>
			public bool RemoveBatch()
			{
                if (m_batchUndoList.Count == 0)
                    return false;
                List<IActionHistoryItem> list = m_batchUndoList.Peek();
                m_batchDoList.Push(list);
                m_batchUndoList.Pop();
				if (!m_end)
					return false;
				return true;

			}

			/// <summary>
			/// The reverse of RemoveBatch: the top undone group goes back onto the done stack.
			/// </summary>
			public bool RestoreBatch()
			{
                if (m_batchDoList.Count == 0)
                    return false;
                List<IActionHistoryItem> batch = m_batchDoList.Peek();
                m_batchUndoList.Push(batch);
                m_batchDoList.Pop();
                
                if (!m_end)
					return false;
				return true;
			}
			public void InitBatch()
			{
				m_start = true;
				m_end = true;
			}
			public void EndBatch()
			{
				m_start = false;
				m_end = false;
			}
		}


		public void EnableBatch()
		{
			m_batch.BatchOption = true;
		}

		public void DisableBatch()
		{
			m_batch.BatchOption = false;
		}

		/// <summary>
		/// Example: InitBatch, then three DoAction calls, then EndBatch gives one group of three
		/// that a single Undo rewinds.
		/// </summary>
		public void InitBatch()
		{
			EnableBatch();
			m_batch.InitBatch();
		}

		/// <summary>
		/// Closes the group and turns batching off, so later items get groups of one again.
		/// </summary>
		public void EndBatch()
		{
			m_batch.EndBatch();
			DisableBatch();
		}

		#region IEnumerable<ActionHistoryItem> Members

		public IEnumerator<IActionHistoryItem> GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		#endregion

		#region IActionHistoryItem Members

		bool IActionHistoryItem.CanDo
		{
			// As a nested item, a history can be done only when none of its items are done, and
			// doing it runs them all.
			get { return AllUndone; }
		}

		bool IActionHistoryItem.Do()
		{
 			return DoAll();
		}

		bool IActionHistoryItem.CanUndo
		{
			// Can be undone only when all items are done; undoing it rewinds them all.
			get { return AllDone; }
		}

		bool IActionHistoryItem.Undo()
		{
 			return UndoAll();
		}
		#endregion
	
		private string m_name;
		/// <summary>
		/// True while an item's Do or Undo runs, so a DoAction call made from inside that item only
		/// queues the new item.
		/// </summary>
		private bool m_inAction;
		/// <summary>
		/// -1 means nothing is done; otherwise this is the index in m_list of the last done item.
		/// </summary>
		private int m_LastDoneIndex;

		private List<IActionHistoryItem> m_list;
		private ActionBatch m_batch;
	}

	/// <summary>
	/// Wraps a do/undo delegate pair. The done flag reflects what the last delegate call returned,
	/// and the ActionState carries data from do to undo.
	/// </summary>
	public class ActionHistoryItem: IActionHistoryItem
	{
		/// <summary>
		/// With done = true the item starts out undoable, and a history moves past it without
		/// calling the do delegate.
		/// </summary>
		public static ActionHistoryItem Create(string name, bool done, Func<ActionState, bool> doAction, Func<ActionState, bool> undoAction)
		{
			ActionHistoryItem item = new ActionHistoryItem(name, doAction, undoAction);
			item.m_done = done;
			return item;
		}

		public static ActionHistoryItem CreateDone(Func<ActionState, bool> doAction, Func<ActionState, bool> undoAction)
		{
			return Create("Unknown action", true, doAction, undoAction);
		}

		public static ActionHistoryItem CreateDone(string name, Func<ActionState, bool> doAction, Func<ActionState, bool> undoAction)
		{
			return Create(name, true, doAction, undoAction);
		}

		#region Properties
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}
		#endregion

		#region IActionHistoryItem

		public bool CanDo
		{
			get
			{
				return !m_done;
			}
		}

		public bool CanUndo
		{
			get
			{
				return m_done;
			}
		}

		/// <summary>
		/// The state bag is cleared before each do, so values from an earlier run don't carry over.
		/// The item counts as done only if the delegate returns true, and the return value tells
		/// whether it is done now.
		/// </summary>
		public bool Do()
		{
			if(CanDo)
			{
				m_state.Clear();
				m_done = m_do(m_state);
			}
			return CanUndo;
		}

		/// <summary>
		/// The undo delegate sees the state left by the last do; a true from it marks the item
		/// undone, and the return value tells whether it is undone now.
		/// </summary>
		public bool Undo()
		{
			if(CanUndo)
			{
				m_done = !m_undo(m_state);
			}
			return CanDo;
		}
		#endregion
	
		#region Constructors
		public ActionHistoryItem(string name, Func<ActionState, bool> doAction, Func<ActionState, bool> undoAction)
		{
			m_name = name;
			m_done = false;
			m_do = doAction;
			m_undo = undoAction;
			m_state = new ActionState();
		}
		#endregion

		private Func<ActionState, bool> m_do;
		private Func<ActionState, bool> m_undo;
		private bool m_done; // false по умолчанию
		private ActionState m_state;
		private string m_name;
	}
	/// <summary>
	/// One segment of a doubly linked path; the whole chain is written as its segments joined by
	/// '~'.
	/// </summary>
	public class ActionHistoryPath
	{
		public const char PATH_SEGMENT_SEPARATOR = '~';

		private StringBuilder m_path;
		ActionHistoryPath m_prev;
		ActionHistoryPath m_next;

		public ActionHistoryPath() : this(String.Empty) 
		{
		}

		public ActionHistoryPath(string path) 
		{
			m_path = new StringBuilder(path);
		}

		public string Path 
		{ 
			get 
			{ 
				return m_path.ToString(); 
			} 
		}

		public void AppendPath(string path) 
		{ 
			m_path.Append(path);
		}

		public ActionHistoryPath Prev 
		{ 
			get 
			{ 
				return m_prev; 
			} 
		}

		/// <summary>
		/// Links both ways: prev's next pointer is replaced by this node.
		/// </summary>
		public void SetPrev(ActionHistoryPath prev) 
		{ 
			prev.m_next = this;
			m_prev = prev;
		}

		public ActionHistoryPath Next 
		{ 
			get 
			{ 
				return m_next;
			} 
		}

		/// <summary>
		/// Links both ways; passing null detaches everything after this node.
		/// </summary>
		public void SetNext(ActionHistoryPath next) 
		{ 
			if (next != null) 
				next.m_prev = this;
			m_next = next;
		}

		/// <summary>
		/// Joins this node and the nodes after it, not the ones before. Example: for a~b~c, calling
		/// this on b gives "b~c".
		/// </summary>
		public override string ToString() 
		{
			ActionHistoryPath p = this;
			bool first = true;
			StringBuilder sb = new StringBuilder();
			while (p != null) 
			{
				if (first) 
					first = false;
				else
					sb.Append(ActionHistoryPath.PATH_SEGMENT_SEPARATOR);
				
				sb.Append(p.Path);
				p = p.Next;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Builds the chain back to front and returns the head. Example: "a~b~c" creates c, puts b
		/// before it, then puts a before b, and returns a. Null or empty input gives null, and
		/// consecutive separators give empty segments.
		/// </summary>
		public static ActionHistoryPath FromString(string entirePath) 
		{
			ActionHistoryPath rs = null;
			if (!String.IsNullOrEmpty(entirePath)) 
			{
				String[] paths = entirePath.Split(new char[] { ActionHistoryPath.PATH_SEGMENT_SEPARATOR });
				if (paths != null) 
				{
					ActionHistoryPath p = null;
					for (int i = paths.Length - 1; i >= 0; i--) 
					{
						p = new ActionHistoryPath(paths[i]);

						if (rs == null) 
							rs = p;
						else
						{
							rs.SetPrev(p);
							rs = rs.Prev;
						}
					}
				}
			}
			return rs;
		}
    }
}

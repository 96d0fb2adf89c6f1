using System;
using System.Collections;
using System.Drawing;
using ELDENIA.DataStore.Engine;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.RenderClasses;

namespace ELDENIA.ADK.UI.BusinessClasses
{
	/// <summary>
	///	All classes aimed to be listed in Project Explorer should derive from this base.
	/// </summary>
	public abstract class BCExplorerBase : BCObjectBase, IBCComparable
	{

		/// <summary>
		/// Filled lazily by ParentData from Data.Owner; it stays null while no owner that is an
		/// IMember is found.
		/// </summary>
		protected IMember _parentData;

		/// <summary>
		/// Unique identifier
		/// </summary>
		public abstract string ExplorerID { get; }

		/// <summary>
		/// Gets the immediate children supported by the object.
		/// </summary>
		public abstract BCExplorerBase[] GetChildren();

		protected BCExplorerBase(DataMemberInfo oData) : base(oData)
		{
		}

		/// <summary>
		/// Gets the immediate children suported by the object sorted according to Comparer.
		/// </summary>
		public BCExplorerBase[] LoadChildren()
		{
			// Array.Sort reorders this array itself, not a copy, so anyone holding the same array
			// sees the sorted order.
			BCExplorerBase[] arChildren = this.GetChildren();
			IComparer comparer = Comparer;
			// With no comparer the children keep the order GetChildren produced, and a null result
			// is passed through unchanged.
			if( comparer != null && arChildren != null )
				Array.Sort( arChildren, comparer );

			return arChildren;
		}

		/// <summary>
		/// Returns the preceding "root" object. For example in the usual case an 
		/// explorer appears under in document.
		/// </summary>
		/// <returns>This method returns *null* if the context is not known or
		/// cannot be determined.</returns>
		public virtual BCExplorerRootBase GetContextRoot()
		{
			return null;
		}

		/// <summary>
		/// Inserts a list of external objects after the object. A list of objects is 
        /// provided in the InsertInfo parameter.
		/// </summary>
        /// <param name="info">The insertion argumetns</param>
		/// <returns>*true* if user interface must insert the object to the explorer.</returns>
        public virtual bool Insert(InsertInfo info)
        {
            return false;
        }

		/// <summary>
		/// Dirty status handled. For related implementation see: BCDocumentBase.Delete
		/// </summary>
		public sealed override bool Delete()
		{
			// Sealed so that every parameterless delete is routed to the DeleteInfo overload;
			// subclasses override that one instead.
			return Delete(new DeleteInfo(true, null, null));
		}

        /// <summary>
        /// Called by user interface when the object must be deleted i.e. destroyed and removed 
        /// from explorer view if possible.
        /// </summary>
        /// <returns>*true* if user interface must remove the object from explorer.</returns>
		public virtual bool Delete(DeleteInfo info)
		{
			// The default refuses deletion, so the explorer keeps the item.
			return false;
		}

		public virtual bool DeleteValidation(bool verbose = true)
		{
			return true;
		}

		/// <summary>
		/// Dirty status handled.
		/// </summary>
		/// <param name="newName"></param>
		public sealed override bool Rename(string newName)
		{
			// Sealed for the same reason as Delete: subclasses override the RenameInfo overload.
			return Rename( new RenameInfo(newName, true, null) );
		}

		public virtual bool Rename(RenameInfo info)
		{
			return false;
		}

		/// <summary>
		/// Determines whether a rename command is available. Usually implemented by 
		/// explorer regardless of underlying object's status. Users may want to view invalid 
		/// items in system explorer etc.
		/// This determines whether a context menu command "Rename" will be present under object
		/// when such a context menu is requested.
		/// </summary>
		public virtual bool IsRenameEnabled
		{
			get
			{
				return false;
			}
		}

		public virtual string RenameCommandToolTip
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Determines whether a delete command is available. Usually implemented by 
		/// explorer based on the current Class and Status as well as documents edit mode.
		/// This determines whether a context menu command "Delete" will be present under objec
		/// when such a context menu is requested.
		/// </summary>
		public virtual bool IsDeleteEnabled
		{
			get
			{
				return false;
			}
		}

		public virtual string DeleteCommandToolTip
		{
			get
			{
				return null;
			}
		}
        
		/// <summary>
		/// Determines whether user interface must open editor when the object is inserted.
		/// </summary>
		public virtual bool OpenEditorOnInsert
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Determines whether data and/or status was changed externally.
		/// </summary>
		public virtual void Refresh()
		{
		}

		/// <summary>
		/// Icon key of stock or custom icon to represent the object in various GUI locations.
		/// </summary>
		public virtual string IconKey
		{
			get
			{
				string k = null;
				if(Data != null)
				{
					try
					{
						// The runtime type name of the data is the icon key, so icons are looked
						// up per data class by its type name. Without data there is no key.
						k = Data.GetType().Name;
					}
					catch
					{
						k = null;
					}
				}

				return k;
			}
		}

		/// <summary>
		/// Icon key of stock or custom icon to prefix all other cases.
		/// </summary>
		public virtual string PrefixIconKey
		{
			get
			{
				// Checked in priority order and the first flag present decides, so a status with
				// both InvalidDataReference and RuntimeError shows only the data-reference prefix.
				if((this.Status & BusinessClassStatus.InvalidDataReference) == BusinessClassStatus.InvalidDataReference)
					return "PrefixInvalidDataReference";

				if((this.Status & BusinessClassStatus.InvalidDocumentReference) == BusinessClassStatus.InvalidDocumentReference)
					return "PrefixInvalidDocumentReference";

				if((this.Status & BusinessClassStatus.InvalidIdentity) == BusinessClassStatus.InvalidIdentity)
					return "PrefixInvalidIdentity";

				if((this.Status & BusinessClassStatus.RuntimeError) == BusinessClassStatus.RuntimeError)
					return "PrefixRunTimeError";

				return null;
			}
		}

		/// <summary>
		/// Icon key of stock or custom icon to overlay all other cases.
		/// </summary>
		public virtual string OverlayedIconKey
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns to tool tip to be used for prefixed icon
		/// </summary>
		public virtual string PrefixIconToolTip
		{
			get
			{
				BusinessClassStatus status = this.Status;
				// Uses the same flags in the same order as PrefixIconKey, so the tooltip matches
				// the prefix icon shown.
				if((status & BusinessClassStatus.InvalidDataReference) != 0)
					return CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.MissingObjectRef");
				if((status & BusinessClassStatus.InvalidDocumentReference) != 0)
					return CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.MissingDocument");
				if((status & BusinessClassStatus.InvalidIdentity) != 0)
					return CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.InvalidId");
				if((status & BusinessClassStatus.RuntimeError) != 0)
					return CServiceManager.Instance.ApplicationResourceReader.GetString("", "SCBases.RuntimeError");

				return null;
			}
		}

		/// <summary>
		/// Gets the render class. This is the primary method to retrieve and renderclass.
		/// It must check Startus and see if it needs to create an renderclass and modulate the status.
		/// </summary>
        /// <param name="sender">The object requesting the render data.</param>
		public virtual RCBase GetRenderClass(object sender, IconDisplayFormat iconFormat, bool updateImmediately )
		{
			return new RCBase(this, iconFormat, updateImmediately, sender);
		}


		/// <summary>
		/// @Overview: To be used by comparers. Also see BusinessClassComparer
		/// </summary>
		public virtual int SortingPriority
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Comparer to sort children in the LoadChildren method.
		/// </summary>
		public virtual IComparer Comparer
		{
			get
			{
				// A new comparer is created on every read, so each LoadChildren call gets its own
				// instance.
				return new BusinessClassComparer();
			}
		}

		/// <summary>
		/// Parent data. This usually returns the "Owner" data i.e. Root data.
		/// </summary>
		public virtual IMember ParentData
		{
			get
			{
				// Cached after the first successful lookup; a later change of Data.Owner is not
				// picked up once a value is cached.
				if(_parentData == null && Data != null)
					_parentData = Data.Owner as IMember;

				return _parentData;
			}
		}

		public virtual bool StartExpanded
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// See interface.
		/// </summary>
		public virtual bool IsBasicItem
		{
			get
			{
				return true;
			}
		}

		public virtual Font Font
		{
			get
			{
				// No font or color of its own: null and Color.Empty are returned unless a subclass
				// overrides them.
				return null;
			}
		}

		public virtual Color ForeColor
		{
			get
			{
				return Color.Empty;
			}
		}
	}
}
